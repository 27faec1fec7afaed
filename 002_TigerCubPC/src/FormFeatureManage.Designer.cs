namespace TigerCubPC
{
    partial class FormFeatureManage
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFeatureManage));
            this.ucFeatureManage1 = new TigerCubPC.UCFeatureManage();
            this.SuspendLayout();
            // 
            // ucFeatureManage1
            // 
            this.ucFeatureManage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucFeatureManage1.Location = new System.Drawing.Point(0, 0);
            this.ucFeatureManage1.Name = "ucFeatureManage1";
            this.ucFeatureManage1.SerialNo = null;
            this.ucFeatureManage1.Size = new System.Drawing.Size(463, 350);
            this.ucFeatureManage1.TabIndex = 0;
            // 
            // FormFeatureManage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(463, 350);
            this.Controls.Add(this.ucFeatureManage1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormFeatureManage";
            this.Text = "Manage Features";
            this.Load += new System.EventHandler(this.FormFeatureManage_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private UCFeatureManage ucFeatureManage1 = null;
        private string _SerialNo;
    }
}
