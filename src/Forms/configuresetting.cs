namespace VELLENO.WIN._002
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The RD service settings of config.ini beside the exe: SSL, and the proxy's IP address and
    /// port (both empty for no proxy).
    /// </summary>
    public partial class configuresetting : Form
    {
        private readonly IniFile configIni = new IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini"));

        public configuresetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows a new settings window, not modal. The caller disposes any earlier one.
        /// </summary>
        public static void Showconfigure()
        {
            new configuresetting().Show();
        }

        private void configuresetting_Load(object sender, EventArgs e)
        {
            checkBoxSsl.Checked = configIni.IniReadValue("config", "is_ssl_enable") == "1";
            textBoxProxyIp.Text = configIni.IniReadValue("config", "proxy_ip");
            textBoxProxyPort.Text = configIni.IniReadValue("config", "proxy_port");
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            string proxyIp = textBoxProxyIp.Text.Trim();
            string proxyPort = textBoxProxyPort.Text.Trim();
            if (proxyIp.Length > 0 || proxyPort.Length > 0)
            {
                if (!ValidateAddress.IsValidIP(proxyIp))
                {
                    labelMessage.Text = "Please enter a valid proxy IP address.";
                    return;
                }

                if (!ValidateAddress.IsValidPort(proxyPort))
                {
                    labelMessage.Text = "Please enter a valid proxy port.";
                    return;
                }
            }

            configIni.IniWriteValue("config", "is_ssl_enable", checkBoxSsl.Checked ? "1" : "0");
            configIni.IniWriteValue("config", "proxy_ip", proxyIp);
            configIni.IniWriteValue("config", "proxy_port", proxyPort);
            labelMessage.Text = "Settings saved. Please restart the RD Service.";
        }
    }
}
