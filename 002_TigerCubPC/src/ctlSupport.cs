/*
 * Collects a technical support request and mails it with attachments. The instrument list is
 * filled only by ClearForm, from the folders under TigerCubsRoot whose names start with C. Send
 * runs CheckFields first, then builds the attachments in a new temporary folder: a zip of the logs
 * every time, a zip of the instrument's folder when the typed serial has one, and then the listed
 * files. SendMail sends everything over SMTP, and the temporary folder is deleted whether or not
 * the send succeeded. Cancel raises Closed so the host can hide the control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using Configuration;
using Ionic.Zip;
using log4net;

namespace TechSupport
{
    /// <summary>
    /// The technical support request form: the request is mailed to SendTo with a zip of the
    /// program's log files, a zip of the chosen instrument's data and any files the user adds.
    /// The mail server is the options.ini [Servers] SMTP setting, as host or host:port.
    /// </summary>
    public partial class ctlSupport : UserControl
    {
        /// <summary>
        /// This logger is used only to record failed sends.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ctlSupport));

        public delegate void ClosedEventHandler(object sender);
        /// <summary>
        /// Raised only by Cancel; the control never hides itself.
        /// </summary>
        public event ClosedEventHandler Closed;

        public ctlSupport()
        {
            InitializeComponent();
            labelTitle.Text = global::Language.Language.Contact_Technical_Support;
            labelEmail.Text = global::Language.Language.Your_email_address;
            labelSubject.Text = global::Language.Language.Subject;
            labelInstrument.Text = global::Language.Language.Instrument_number;
            labelDescribe.Text = global::Language.Language.Describe_issue;
            labelFiles.Text = global::Language.Language.Additional_Files_to_send;
            btnBrowse.Text = global::Language.Language.Browse;
            btnAddFile.Text = global::Language.Language.Add_File;
            btnRemoveFile.Text = global::Language.Language.Remove_File;
            cbConfirm.Text = global::Language.Language.confirm_data;
            btnClear.Text = global::Language.Language.Clear_Form;
            btnSend.Text = global::Language.Language.Send;
            btnCancel.Text = global::Language.Language.Cancel;
        }

        /// <summary>
        /// The address the request is mailed to.
        /// </summary>
        public string SendTo { get; set; }

        /// <summary>
        /// Empties every field and reloads the list of instruments known on disk.
        /// </summary>
        public void ClearForm()
        {
            tbEmail.Text = "";
            tbSubject.Text = "";
            tbDescription.Text = "";
            tbFile.Text = "";
            lbFiles.Items.Clear();
            cbConfirm.Checked = false;
            labelStatus.Text = "";
            errorProvider1.Clear();
            // Send has to be re-enabled here because a successful send leaves it disabled.
            btnSend.Enabled = true;

            cbInstrument.Items.Clear();
            cbInstrument.Text = "";
            // If the root folder is missing, the list stays empty, but a serial can still be typed
            // in.
            if (Directory.Exists(Folders.TigerCubsRoot))
            {
                // Instruments are the folders whose names start with "C", as in the cub list.
                foreach (DirectoryInfo dir in new DirectoryInfo(Folders.TigerCubsRoot).GetDirectories("C*"))
                {
                    cbInstrument.Items.Add(dir.Name);
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearForm();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (Closed != null)
            {
                Closed(this);
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                tbFile.Text = dialog.FileName;
            }
        }

        private void btnAddFile_Click(object sender, EventArgs e)
        {
            // A file is added only if it exists and is not already listed, with paths compared as
            // exact strings.
            if (File.Exists(tbFile.Text) && !lbFiles.Items.Contains(tbFile.Text))
            {
                lbFiles.Items.Add(tbFile.Text);
                // The box is cleared only on success, so a wrong path stays visible for
                // correction.
                tbFile.Text = "";
            }
        }

        private void btnRemoveFile_Click(object sender, EventArgs e)
        {
            if (lbFiles.SelectedItem != null)
            {
                lbFiles.Items.Remove(lbFiles.SelectedItem);
            }
        }

        /// <summary>
        /// Marks each required field that is empty; the request is sent only when none is.
        /// </summary>
        private bool CheckFields()
        {
            // Old marks are cleared first so that fields fixed since the last attempt lose their
            // error icon.
            errorProvider1.Clear();
            bool ok = true;

            try
            {
                // A malformed address makes this constructor throw FormatException, which marks
                // the email field.
                new MailAddress(tbEmail.Text.Trim());
            }
            catch (FormatException)
            {
                errorProvider1.SetError(tbEmail, labelEmail.Text);
                ok = false;
            }

            foreach (Control required in new Control[] { tbSubject, tbDescription })
            {
                if (required.Text.Trim().Length == 0)
                {
                    // Each error icon shows the label text of the field it marks.
                    errorProvider1.SetError(required, required == tbSubject ? labelSubject.Text : labelDescribe.Text);
                    ok = false;
                }
            }

            if (!cbConfirm.Checked)
            {
                errorProvider1.SetError(cbConfirm, cbConfirm.Text);
                ok = false;
            }

            // Every check runs before returning, so all problems are marked at once rather than
            // one per attempt.
            return ok;
        }

        private void ShowStatus(string text)
        {
            labelStatus.Text = text;
            // The label is repainted at once because the send holds the UI thread, and a normal
            // repaint would wait until the handler returns.
            labelStatus.Refresh();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (!CheckFields())
                return;

            // The GUID gives each send its own folder, "TechSupport" followed by 32 hex digits, so
            // leftovers from earlier sends cannot collide.
            string work = Path.Combine(Path.GetTempPath(), "TechSupport" + Guid.NewGuid().ToString("N"));
            Cursor.Current = Cursors.WaitCursor;
            // Disabled to stop a second send while this one runs; after success it stays off until
            // ClearForm.
            btnSend.Enabled = false;

            try
            {
                Directory.CreateDirectory(work);
                List<string> attachments = new List<string>();

                ShowStatus(global::Language.Language.Creating_zip_of_log_files);
                attachments.Add(ZipLogFiles(Path.Combine(work, "Logs.zip")));

                string serialNo = cbInstrument.Text.Trim();
                // Any typed serial whose folder exists is zipped, even one missing from the list.
                // A blank or unknown serial just skips this zip.
                if (serialNo.Length > 0 && Directory.Exists(Folders.InstrumentFolder(serialNo)))
                {
                    ShowStatus(global::Language.Language.Creating_zip_of_instrument_data);
                    string zipName = Path.Combine(work, serialNo + ".zip");
                    using (ZipFile zip = new ZipFile())
                    {
                        // Entries are stored under a top folder named after the serial.
                        zip.AddDirectory(Folders.InstrumentFolder(serialNo), serialNo);
                        zip.Save(zipName);
                    }
                    attachments.Add(zipName);
                }

                // Listed files are attached from where they are, not copied into the work folder.
                foreach (string file in lbFiles.Items)
                {
                    attachments.Add(file);
                }

                ShowStatus(global::Language.Language.Sending);
                SendMail(attachments);

                ShowStatus(global::Language.Language.Request_sent_Thank_you);
            }
            catch (Exception ex)
            {
                // A failure at any step, whether zipping, parsing the port or SMTP, ends up here.
                // The error is logged and Send is enabled again so the user can retry.
                log.Error("Failed to send support request", ex);
                ShowStatus(global::Language.Language.Failed_to_send_request);
                btnSend.Enabled = true;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                try
                {
                    // Delete errors are ignored so that cleanup cannot replace the status already
                    // shown.
                    Directory.Delete(work, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Zips the log files from the log folder. They are read shared, as the logger still holds
        /// the current one open.
        /// </summary>
        private string ZipLogFiles(string zipName)
        {
            using (ZipFile zip = new ZipFile())
            {
                if (Directory.Exists(Folders.LogRoot))
                {
                    // The pattern matches both x.log and rolled names such as x.log.1.
                    foreach (string file in Directory.GetFiles(Folders.LogRoot, "*.log*"))
                    {
                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            byte[] data = new byte[fs.Length];
                            int read = 0;
                            // Read may return fewer bytes than asked for, so it loops until the
                            // length taken at open is filled or the stream ends.
                            while (read < data.Length)
                            {
                                int n = fs.Read(data, read, data.Length - read);
                                if (n == 0)
                                    break;
                                read += n;
                            }
                            zip.AddEntry(Path.GetFileName(file), data);
                        }
                    }
                }
                // The zip is saved even when there is no log folder, so Logs.zip is always
                // attached, possibly empty.
                zip.Save(zipName);
            }
            return zipName;
        }

        private void SendMail(List<string> attachments)
        {
            string server = IniFile.IniReadString(Folders.OptionsIniFile, "Servers", "SMTP", "smtp.vendor.example");
            int port = 25;
            // The last colon splits off the port, so "mail.host:587" gives host mail.host and port
            // 587. With no colon the port stays 25, and a colon at index 0 is not treated as a
            // port separator.
            int colon = server.LastIndexOf(':');
            if (colon > 0)
            {
                // A non-numeric port throws here, and the send handler reports that as a failed
                // send.
                port = Int32.Parse(server.Substring(colon + 1));
                server = server.Substring(0, colon);
            }

            // Disposing the message also disposes its attachments, which releases the zip files
            // before the finally block deletes the work folder.
            using (MailMessage message = new MailMessage(tbEmail.Text.Trim(), SendTo))
            {
                message.Subject = tbSubject.Text;
                // The body repeats the instrument as typed and the trimmed email before the
                // description.
                message.Body = global::Language.Language.Instrument_number + ": " + cbInstrument.Text + Environment.NewLine +
                    global::Language.Language.Your_email_address + ": " + tbEmail.Text.Trim() + Environment.NewLine + Environment.NewLine +
                    tbDescription.Text;

                foreach (string file in attachments)
                {
                    message.Attachments.Add(new Attachment(file));
                }

                SmtpClient client = new SmtpClient(server, port);
                client.Send(message);
            }
        }
    }
}
