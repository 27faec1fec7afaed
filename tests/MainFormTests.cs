using System;
using System.IO;
using System.Linq;
using Configuration;
using System.Windows.Forms;
using Xunit;

namespace TigerCubPC.Tests
{
    public class MainFormTests : IDisposable
    {
        readonly string _savedIni = Folders.OptionsIniFile, _savedRoot = Folders.TigerCubsRoot;

        public MainFormTests()
        {
            // The folders as Program sets them beside the program, with an options.ini that
            // names no dock and no server.
            Folders.OptionsIniFile = Path.Combine(Path.GetTempPath(), "mainform" + Guid.NewGuid().ToString("N") + ".ini");
            Folders.TigerCubsRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cubs");
        }

        public void Dispose()
        {
            Folders.OptionsIniFile = _savedIni;
            Folders.TigerCubsRoot = _savedRoot;
            // The closed window's handlers come off the program's singletons.
            LogAndDockScreenTests.DropDisposedHandlers();
        }

        [Fact]
        public void ToolbarShowsEachViewAndBackForwardReplayTheLastTen()
        {
            // As SplashScreen does it: create the main window and show it.
            using (MainForm form = new MainForm())
            {
                form.Show();
                Application.DoEvents();

                ToolStrip bar = (ToolStrip)form.Controls.Find("toolStrip1", true)[0];
                ToolStripItem back = bar.Items["toolStripButtonHistory"], forward = bar.Items["toolStripButtonForward"];
                string[] views = { "cubGrid1", "ctlHelp1", "preferences", "dockGrid1", "historyGrid1", "datalog", "ctlCubConfig1", "ctlSupport1" };
                System.Func<string> shown = () => views.Single(v => form.Controls.Find(v, true)[0].Visible);
                System.Action<string> click = name => bar.Items[name].PerformClick();

                Assert.Equal("cubGrid1", shown());
                Assert.False(back.Enabled);
                click("toolStripButtonHelp");
                Assert.Equal("ctlHelp1", shown());
                click("toolStripButtonPreferences");
                Assert.Equal("preferences", shown());
                click("toolStripButtonDock");
                Assert.Equal("dockGrid1", shown());
                click("toolStripButtonTable");
                Assert.Equal("cubGrid1", shown());

                back.PerformClick();
                Assert.Equal("dockGrid1", shown());
                back.PerformClick();
                Assert.Equal("preferences", shown());
                forward.PerformClick();
                Assert.Equal("dockGrid1", shown());
                forward.PerformClick();
                Assert.Equal("cubGrid1", shown());
                Assert.False(forward.Enabled);

                // 5 entries so far (grid, help, preferences, dock, grid); 7 more make 12, and the
                // back stack keeps the newest 10: it starts at preferences, not at the first grid.
                for (int i = 0; i < 7; i++)
                {
                    click(i % 2 == 0 ? "toolStripButtonHelp" : "toolStripButtonDock");
                }
                int backs = 0;
                while (back.Enabled)
                {
                    back.PerformClick();
                    backs++;
                }
                Assert.Equal(9, backs);
                Assert.Equal("preferences", shown());
                Assert.True(forward.Enabled);

                // An instrument's configuration opened from the grid, then the dock view: Back
                // shows the configuration alone, with no view's button checked.
                GridTests.Call(form, typeof(MainForm), "cubGrid1_ConfigButtonEvent", new TigerCub.Cub("C0NAV"));
                Assert.Equal("ctlCubConfig1", shown());
                click("toolStripButtonDock");
                back.PerformClick();
                Assert.Equal("ctlCubConfig1", shown());
                Assert.DoesNotContain(bar.Items.OfType<ToolStripButton>(), b => b.Checked);
            }
        }
    }
}
