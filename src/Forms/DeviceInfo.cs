/*
 * Shows the RD service's device values when the window loads, using its own initialized RDSManager
 * and splitting test_Device_Info's answer on "|".
 */
namespace VELLENO.WIN._002
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the device's values, as the RD service reports them.
    /// </summary>
    public partial class DeviceInfo : Form
    {
        public DeviceInfo()
        {
            InitializeComponent();
        }

        private void DeviceInfo_Load(object sender, EventArgs e)
        {
            RDSManager rdsManager = new RDSManager();
            rdsManager.init();
            // Without the RD service there is nothing to ask, so the window shows only that.
            if (!rdsManager.RD_installed)
            {
                labelInfo.Text = "RD Service is not installed";
                return;
            }

            // "0|serial|mi|dpId|rdsId|rdsVer|dc", or "-1|reason" and "-2|reason".
            string[] info = rdsManager.test_Device_Info().Split('|');
            // Status "0" carries six values after it, each shown on its own line; any other
            // status, such as "-2|reason", shows just the reason.
            if (info[0] == "0")
            {
                labelInfo.Text = "Serial Number : " + info[1] + Environment.NewLine +
                    "Model : " + info[2] + Environment.NewLine +
                    "dpId : " + info[3] + Environment.NewLine +
                    "rdsId : " + info[4] + Environment.NewLine +
                    "rdsVer : " + info[5] + Environment.NewLine +
                    "dc : " + info[6];
            }
            else
            {
                labelInfo.Text = info[1];
            }
        }
    }
}
