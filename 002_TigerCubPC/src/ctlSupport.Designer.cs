namespace TechSupport
{
    partial class ctlSupport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelEmail = new System.Windows.Forms.Label();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.tbSubject = new System.Windows.Forms.TextBox();
            this.labelInstrument = new System.Windows.Forms.Label();
            this.cbInstrument = new System.Windows.Forms.ComboBox();
            this.labelDescribe = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.labelFiles = new System.Windows.Forms.Label();
            this.tbFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lbFiles = new System.Windows.Forms.ListBox();
            this.btnAddFile = new System.Windows.Forms.Button();
            this.btnRemoveFile = new System.Windows.Forms.Button();
            this.cbConfirm = new System.Windows.Forms.CheckBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(20, 15);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Contact Technical Support";
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new System.Drawing.Point(20, 60);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.TabIndex = 1;
            this.labelEmail.Text = "Your email address";
            // 
            // tbEmail
            // 
            this.tbEmail.Location = new System.Drawing.Point(220, 57);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new System.Drawing.Size(400, 20);
            this.tbEmail.TabIndex = 2;
            // 
            // labelSubject
            // 
            this.labelSubject.AutoSize = true;
            this.labelSubject.Location = new System.Drawing.Point(20, 90);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.TabIndex = 3;
            this.labelSubject.Text = "Subject";
            // 
            // tbSubject
            // 
            this.tbSubject.Location = new System.Drawing.Point(220, 87);
            this.tbSubject.Name = "tbSubject";
            this.tbSubject.Size = new System.Drawing.Size(400, 20);
            this.tbSubject.TabIndex = 4;
            // 
            // labelInstrument
            // 
            this.labelInstrument.AutoSize = true;
            this.labelInstrument.Location = new System.Drawing.Point(20, 120);
            this.labelInstrument.Name = "labelInstrument";
            this.labelInstrument.TabIndex = 5;
            this.labelInstrument.Text = "Instrument Number";
            // 
            // cbInstrument
            // 
            this.cbInstrument.FormattingEnabled = true;
            this.cbInstrument.Location = new System.Drawing.Point(220, 117);
            this.cbInstrument.Name = "cbInstrument";
            this.cbInstrument.Size = new System.Drawing.Size(200, 21);
            this.cbInstrument.TabIndex = 6;
            // 
            // labelDescribe
            // 
            this.labelDescribe.AutoSize = true;
            this.labelDescribe.Location = new System.Drawing.Point(20, 150);
            this.labelDescribe.Name = "labelDescribe";
            this.labelDescribe.TabIndex = 7;
            this.labelDescribe.Text = "Describe Issue";
            // 
            // tbDescription
            // 
            this.tbDescription.Multiline = true;
            this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbDescription.Location = new System.Drawing.Point(220, 147);
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(400, 180);
            this.tbDescription.TabIndex = 8;
            // 
            // labelFiles
            // 
            this.labelFiles.AutoSize = true;
            this.labelFiles.Location = new System.Drawing.Point(20, 340);
            this.labelFiles.Name = "labelFiles";
            this.labelFiles.TabIndex = 9;
            this.labelFiles.Text = "Additional Files to send";
            // 
            // tbFile
            // 
            this.tbFile.Location = new System.Drawing.Point(220, 337);
            this.tbFile.Name = "tbFile";
            this.tbFile.Size = new System.Drawing.Size(400, 20);
            this.tbFile.TabIndex = 10;
            // 
            // btnBrowse
            // 
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Location = new System.Drawing.Point(630, 335);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(100, 23);
            this.btnBrowse.TabIndex = 11;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lbFiles
            // 
            this.lbFiles.FormattingEnabled = true;
            this.lbFiles.Location = new System.Drawing.Point(220, 364);
            this.lbFiles.Name = "lbFiles";
            this.lbFiles.Size = new System.Drawing.Size(400, 82);
            this.lbFiles.TabIndex = 12;
            // 
            // btnAddFile
            // 
            this.btnAddFile.UseVisualStyleBackColor = true;
            this.btnAddFile.Location = new System.Drawing.Point(630, 364);
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Size = new System.Drawing.Size(100, 23);
            this.btnAddFile.TabIndex = 13;
            this.btnAddFile.Text = "Add File";
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // btnRemoveFile
            // 
            this.btnRemoveFile.UseVisualStyleBackColor = true;
            this.btnRemoveFile.Location = new System.Drawing.Point(630, 393);
            this.btnRemoveFile.Name = "btnRemoveFile";
            this.btnRemoveFile.Size = new System.Drawing.Size(100, 23);
            this.btnRemoveFile.TabIndex = 14;
            this.btnRemoveFile.Text = "Remove File";
            this.btnRemoveFile.Click += new System.EventHandler(this.btnRemoveFile_Click);
            // 
            // cbConfirm
            // 
            this.cbConfirm.AutoSize = true;
            this.cbConfirm.UseVisualStyleBackColor = true;
            this.cbConfirm.Location = new System.Drawing.Point(220, 460);
            this.cbConfirm.Name = "cbConfirm";
            this.cbConfirm.TabIndex = 15;
            this.cbConfirm.Text = "Confirm the data is correct before sending by checking this";
            // 
            // btnClear
            // 
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Location = new System.Drawing.Point(220, 495);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(100, 23);
            this.btnClear.TabIndex = 16;
            this.btnClear.Text = "Clear Form";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSend
            // 
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Location = new System.Drawing.Point(410, 495);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(100, 23);
            this.btnSend.TabIndex = 17;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Location = new System.Drawing.Point(520, 495);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(220, 535);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.TabIndex = 19;
            this.labelStatus.Text = "";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ctlSupport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.tbEmail);
            this.Controls.Add(this.labelSubject);
            this.Controls.Add(this.tbSubject);
            this.Controls.Add(this.labelInstrument);
            this.Controls.Add(this.cbInstrument);
            this.Controls.Add(this.labelDescribe);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.labelFiles);
            this.Controls.Add(this.tbFile);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lbFiles);
            this.Controls.Add(this.btnAddFile);
            this.Controls.Add(this.btnRemoveFile);
            this.Controls.Add(this.cbConfirm);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.labelStatus);
            this.Name = "ctlSupport";
            this.Size = new System.Drawing.Size(754, 697);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.TextBox tbSubject;
        private System.Windows.Forms.Label labelInstrument;
        private System.Windows.Forms.ComboBox cbInstrument;
        private System.Windows.Forms.Label labelDescribe;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Label labelFiles;
        private System.Windows.Forms.TextBox tbFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.ListBox lbFiles;
        private System.Windows.Forms.Button btnAddFile;
        private System.Windows.Forms.Button btnRemoveFile;
        private System.Windows.Forms.CheckBox cbConfirm;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
