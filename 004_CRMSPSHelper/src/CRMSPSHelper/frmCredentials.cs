using System;
using System.Windows.Forms;

namespace CRMSPSHelper
{
    /// <summary>
    /// Asks for the user name, password and domain of a SharePoint site that refused the other
    /// sign-in methods. OK and Cancel close it with the matching DialogResult.
    /// </summary>
    public partial class frmCredentials : Form
    {
        public frmCredentials()
        {
            InitializeComponent();
        }

        public string SiteName
        {
            set { lblSiteName.Text = value; }
        }

        public string UserName
        {
            get { return tbUserName.Text; }
            set { tbUserName.Text = value; }
        }

        public string Password
        {
            get { return tbPassword.Text; }
            set { tbPassword.Text = value; }
        }

        public string Domain
        {
            get { return tbDomain.Text; }
        }

        public bool RememberMe
        {
            get { return cbRememberMe.Checked; }
        }
    }
}
