/*
 * Starts the application as a single instance, guarded by a named mutex that is held for the whole
 * run. The first instance sets up folders and logging, applies the language override from
 * options.ini, starts the shared upgrade checker's web check and runs the splash screen. Any later
 * instance shows a message and exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Upgrade;
using Configuration;
using log4net;
using Language;

namespace TigerCubPC
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool instanceCountOne = false;
            string mutexName = "Global\\VelbeLixApplication251060";
            
            // initiallyOwned is true, and the out value reports whether this call created the
            // mutex. The using block keeps it held until Application.Run returns; the "Global\"
            // prefix makes the name machine-wide on Windows.
            using (Mutex mtex = new Mutex(true, mutexName, out instanceCountOne))
            {
                if (instanceCountOne) 
                {
                    Folders.SetFolders();
                    // Logging is configured before the first log call on the next line.
                    log4net.Config.XmlConfigurator.Configure();
                    log.Info("Starting " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    
                    string language = IniFile.IniReadString(System.IO.Path.Combine(System.Environment.CurrentDirectory, "options.ini"), "Language", "Override", "Auto");
                    
                    // An empty value or "Auto" keeps the system culture. Any other value, such as
                    // "de-DE", is passed to GetCultureInfo, which throws on a name the system does
                    // not know.
                    if(string.IsNullOrEmpty(language) || "Auto".Equals(language))
                    {
                        Application.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
                        global::Language.Language.Culture = Application.CurrentCulture;
                    }
                    else
                    {
                        Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(language);
                        global::Language.Language.Culture = Application.CurrentCulture;
                    }
                    
                    // The checker is shared through GetChecker, so the help page later subscribes
                    // to the same instance's download event.
                    UpgradeChecker chk = UpgradeChecker.GetChecker();
                    chk.CheckNewVersionAvailableOnWeb();
                    
                    string[] cmdLineArgs = Environment.GetCommandLineArgs();

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    Application.Run(new SplashScreen());
                }
                else
                {
                    // A second instance does not own the mutex and only shows this message.
                    CubMessageBox.Show(global::Language.Language.Already_running);
                }
            }
        }
    }
}
