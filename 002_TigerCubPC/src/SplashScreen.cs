using System;
using System.Drawing;
using System.Windows.Forms;

namespace TigerCubPC
{
    /// <summary>
    /// The form Program runs: shows the name and version while the main window is built, then
    /// shows the main window and hides itself. Closing the main window ends the application.
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 14F),
                Text = Application.ProductName + Environment.NewLine + global::Language.Language.Version + " " + Application.ProductVersion
            });
            Shown += new EventHandler(SplashScreen_Shown);
        }

        private void SplashScreen_Shown(object sender, EventArgs e)
        {
            // Paint the splash before MainForm's constructor, which loads every view, takes the
            // thread.
            Refresh();
            Application.DoEvents();
            MainForm main = new MainForm();
            main.Show();
            Hide();
        }
    }
}
