/*
 * Shows a modal dialog with a wrapped text label and a bottom row of localized buttons, and
 * returns the DialogResult of the button pressed. The static Show methods create, show and dispose
 * one instance, while the private constructor builds the layout and sizes the window to fit the
 * text and buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TigerCubPC
{
    /// <summary>
    /// The program's own message box, with its button texts from the language resource.
    /// </summary>
    public class CubMessageBox : Form
    {
        public static DialogResult Show(string text)
        {
            // Uses the product name as caption and a single OK button.
            return Show(text, Application.ProductName, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            // ShowDialog does not dispose the form, so using releases it after it closes.
            using (CubMessageBox box = new CubMessageBox(text, caption, buttons))
            {
                return box.ShowDialog();
            }
        }

        private FlowLayoutPanel _buttons;

        private CubMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // Text wraps at 480 pixels; a height of 0 leaves it unbounded.
            Label label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(480, 0), Location = new Point(12, 12) };
            Controls.Add(label);
            Controls.Add(_buttons);

            // Added right to left, so the first added is the rightmost.
            if (buttons == MessageBoxButtons.YesNoCancel || buttons == MessageBoxButtons.OKCancel)
                CancelButton = AddButton(global::Language.Language.Cancel, DialogResult.Cancel);
            // YesNoCancel shows Yes, No, Cancel from the left and OKCancel shows OK, Cancel; every
            // other value, RetryCancel included, gets only OK.
            if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel)
            {
                AddButton(global::Language.Language.No, DialogResult.No);
                AcceptButton = AddButton(global::Language.Language.Yes, DialogResult.Yes);
            }
            else
            {
                AcceptButton = AddButton(global::Language.Language.OK, DialogResult.OK);
            }
            ActiveControl = (Control)AcceptButton;
            Size text_size = label.GetPreferredSize(new Size(480, 0));
            // The 24 adds a 12-pixel margin on each side: text 300 by 40 and buttons 170 by 29
            // give a client area of 324 by 93.
            ClientSize = new Size(System.Math.Max(text_size.Width, _buttons.PreferredSize.Width) + 24, text_size.Height + 24 + _buttons.PreferredSize.Height);
        }

        private Button AddButton(string text, DialogResult result)
        {
            Button button = new Button { Text = text, DialogResult = result, AutoSize = true };
            _buttons.Controls.Add(button);
            return button;
        }
    }
}
