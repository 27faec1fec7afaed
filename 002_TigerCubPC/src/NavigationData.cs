/*
 * Pairs a NavigationType with an object array, and both are set only through the constructor.
 */
using TigerCub;

namespace TigerCubPC
{
    public class NavigationData
    {
        public object[] Data { get; private set; }
        public NavigationType Item { get; private set; }

        public NavigationData(NavigationType item, object[] data)
        {
            Item = item;
            Data = data;
        }
    }
}
