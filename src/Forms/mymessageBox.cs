namespace VELLENO.WIN._002
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The RD service status box: a message and the RD core's last status text.
    /// </summary>
    public partial class mymessageBox : Form
    {
        public mymessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows a new box, not modal. The caller disposes any earlier one.
        /// </summary>
        public static void ShowBox(string message, string status)
        {
            mymessageBox box = new mymessageBox();
            box.labelMessage.Text = message;
            box.labelStatus.Text = status;
            box.Show();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
