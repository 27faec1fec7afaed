/*
 * Hosts one UCFeatureManage control that fills the form. SerialNo, Login and Password read and
 * write that control directly, so they work only after the constructor's InitializeComponent call
 * has created it.
 */
using System;
using System.Windows.Forms;

namespace TigerCubPC
{
    public partial class FormFeatureManage : Form
    {
        public FormFeatureManage()
        {
            InitializeComponent();
        }

        public string SerialNo
        {
            get
            {
                return ucFeatureManage1.SerialNo;
            }
            set
            {
                ucFeatureManage1.SerialNo = value;
            }
        }


        public string Login { get => ucFeatureManage1.Login; set => ucFeatureManage1.Login = value; }
        public string Password { get => ucFeatureManage1.Password; set => ucFeatureManage1.Password = value; }

        private void FormFeatureManage_Load(object sender, EventArgs e)
{
            // Each value comes from the stored preferences, with an empty string passed as the
            // default argument.
            Login = Configuration.Preferences.Get(Configuration.Preferences.FeatureManageLogin, "");
            Password = Configuration.Preferences.Get(Configuration.Preferences.FeatureManagePassword, "");

        }

 
 
    }
}
