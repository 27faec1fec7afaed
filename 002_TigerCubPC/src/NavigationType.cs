/*
 * Lists the navigation targets the application can switch between.
 */
namespace TigerCubPC
{
    public enum NavigationType
    {
        Datalog,
        Preferences,
        DockGrid,
        CubGrid,
        Help,
        History,
        Config
    }
}
