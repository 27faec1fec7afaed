using System.Windows.Forms;

namespace TigerCubPC
{
    /// <summary>
    /// Displays the Release note for the available upgrade
    /// </summary>
    public partial class FormReleaseNotes : Form
    {
        /// <summary>
        /// Modal viewer for the release notes of the offered upgrade.
        /// </summary>
        public FormReleaseNotes()
        {
            InitializeComponent();
            this.Text = global::Language.Language.Release_Notes;
        }

        /// <summary>
        /// Sets the text for the form
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text)
        {
            // Shown as plain text: Mono's WebBrowser has no engine here and showed nothing.
            webBrowser1.Text = text;
        }
    }
}
