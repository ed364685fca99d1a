/*
 * Drives the tray icon's menu handlers and the dialogs they open, reading labels and controls by
 * name. Modal dialogs are read and closed through TestMachine.ReadDialog, while forms a handler
 * leaves open are fetched from Application.OpenForms. Tests that need device data call UseRdCore,
 * and some also start the RD server, whose replies carry the values UseRdCore wrote. The config
 * tests first write config.ini beside the test assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VELLENO.WIN._002.Tests
{
    public class TrayTests
    {
        /// <summary>
        /// The settings file that the About and Configure tests write lives in the application base
        /// directory, not in the install folder that TestMachine makes current.
        /// </summary>
        private static readonly string ConfigIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");

        [Fact]
        public void AboutShowsTheVersionFromConfigIni()
        {
            File.WriteAllText(ConfigIni, "[config]\r\nis_ssl_enable=0\r\nversion=3.4.5\r\n");
            using (var icon = new ProcessIcon())
            {
                icon.Display();
                Assert.Equal("Version: 3.4.5", TestMachine.ReadDialog(() => TestMachine.Click(icon, "About_Click"), "AboutBox", "label3"));
            }
        }

        [Fact]
        public void ConfigureSavesTheSettingsAndRefusesABadIpOrPort()
        {
            File.WriteAllText(ConfigIni, "[config]\r\nis_ssl_enable=0\r\nversion=1.0.0\r\n");
            using (var icon = new ProcessIcon())
            {
                icon.Display();
                // The configure form is not modal. It stays open after the icon is disposed and is
                // fetched from Application.OpenForms.
                TestMachine.Click(icon, "ConfigureRD_Click");
            }

            using (Form form = Application.OpenForms.Cast<Form>().Single(f => f.Name == "configuresetting"))
            {
                var ssl = (CheckBox)form.Controls.Find("checkBoxSsl", true)[0];
                Control ip = form.Controls.Find("textBoxProxyIp", true)[0];
                Control port = form.Controls.Find("textBoxProxyPort", true)[0];
                var save = (Button)form.Controls.Find("buttonSave", true)[0];
                Assert.False(ssl.Checked);

                ssl.Checked = true;
                ip.Text = "10.1.2.300";
                port.Text = "8080";
                save.PerformClick();
                Assert.Equal("Please enter a valid proxy IP address.", TestMachine.Text(form, "labelMessage"));
                ip.Text = "10.1.2.3";
                port.Text = "70000";
                save.PerformClick();
                Assert.Equal("Please enter a valid proxy port.", TestMachine.Text(form, "labelMessage"));
                // After both refusals the file still holds is_ssl_enable=0, so nothing was
                // written.
                Assert.Equal("0", new IniFile(ConfigIni).IniReadValue("config", "is_ssl_enable"));

                port.Text = "8080";
                save.PerformClick();
                Assert.Equal("Settings saved. Please restart the RD Service.", TestMachine.Text(form, "labelMessage"));
            }

            var saved = new IniFile(ConfigIni);
            Assert.Equal("1", saved.IniReadValue("config", "is_ssl_enable"));
            Assert.Equal("10.1.2.3", saved.IniReadValue("config", "proxy_ip"));
            Assert.Equal("8080", saved.IniReadValue("config", "proxy_port"));
            // version survives, so saving writes the three settings without replacing the rest of
            // the section.
            Assert.Equal("1.0.0", saved.IniReadValue("config", "version"));
        }

        [Fact]
        public void StatusShowsTheBoxForTheCurrentStatusWithTheCoresLastStatus()
        {
            TestMachine.UseRdCore();
            using (var icon = new ProcessIcon())
            {
                icon.Display();
                // error_code -9 is expected to map to the KeyRotation message, with the core's
                // last status shown beneath it.
                GlobalStatus.error_code = -9;
                TestMachine.Click(icon, "Status_Click");
                Form box = Application.OpenForms.Cast<Form>().Single(f => f.Name == "mymessageBox");
                Assert.Equal("KeyRotation Failed", TestMachine.Text(box, "labelMessage"));
                Assert.Equal("Initialize_process returned 0", TestMachine.Text(box, "labelStatus"));

                // A success status wins over an error code, and the earlier box is closed.
                GlobalStatus.app_Status = 8;
                // app_Status 8 now takes precedence over the error_code -9 that is still set. The
                // box from the first click is disposed, not left open.
                TestMachine.Click(icon, "Status_Click");
                Assert.True(box.IsDisposed);
                box = Application.OpenForms.Cast<Form>().Single(f => f.Name == "mymessageBox");
                Assert.Equal("Ixveren RD Service Is Running", TestMachine.Text(box, "labelMessage"));

                GlobalStatus.app_Status = 0;
                GlobalStatus.error_code = -20;
                TestMachine.Click(icon, "Status_Click");
                box = Application.OpenForms.Cast<Form>().Single(f => f.Name == "mymessageBox");
                Assert.StartsWith("Make sure the FP scanner Device is connected", TestMachine.Text(box, "labelStatus"));
                // The last box is not modal, so it is disposed here and does not linger into later
                // tests.
                box.Dispose();
            }
        }

        [Fact]
        public void DeviceInfoShowsTheDevicesValues()
        {
            TestMachine.UseRdCore();
            Assert.Equal(0, Program.StartRDServer());
            using (var icon = new ProcessIcon())
            {
                icon.Display();
                string shown = TestMachine.ReadDialog(() => TestMachine.Click(icon, "DeviceInfo_Click"), "DeviceInfo", "labelInfo");
                // Each line comes from the data file UseRdCore wrote. Line breaks are normalized
                // so the check does not depend on Environment.NewLine.
                Assert.Equal(
                    "Serial Number : SN-4711\nModel : MI.A600\ndpId : DP.TEST\nrdsId : RDS.TEST\nrdsVer : 2.1.7\ndc : DC-99",
                    shown.Replace(Environment.NewLine, "\n"));
            }
        }

        [Fact]
        public void DeviceInfoSaysWhenTheRdServiceIsNotInstalled()
        {
            // Pointing ProgramFiles(x86) at a folder that was never created hides the install
            // folder. The finally block restores it for the other tests.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Path.Combine(TestMachine.Root, "nothing-installed"));
            try
            {
                using (var deviceInfo = new DeviceInfo())
                {
                    Assert.Equal("RD Service is not installed", TestMachine.ReadDialog(() => deviceInfo.ShowDialog(), "DeviceInfo", "labelInfo"));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramFiles(x86)", TestMachine.Root);
            }
        }

        [Fact]
        public void CaptureShowsSuccess()
        {
            TestMachine.UseRdCore("capture_errCode=0");
            Assert.Equal(0, Program.StartRDServer());
            using (var capture = new Capture())
            {
                string shown = TestMachine.ReadDialog(() => capture.ShowDialog(), "Capture", "labelResult", "Capturing, please place your finger on the scanner...");
                Assert.Equal("Capture Success", shown);
            }
        }

        [Fact]
        public void CaptureReportsTheErrorCodeOrANotReadyService()
        {
            TestMachine.UseRdCore("capture_errCode=720");
            Assert.Equal(0, Program.StartRDServer());
            var manager = new RDSManager();
            manager.init();
            // The result is the call status and the capture error code joined by '|', here 0 and
            // the scripted 720.
            Assert.Equal("0|720", manager.test_FP_Capture());

            // After a detach the service no longer reports READY, so the capture call fails and
            // the manager records NOTREADY.
            Program.ProcessDetach();
            Assert.Equal("-1|Capture call Failed", manager.test_FP_Capture());
            Assert.Equal("NOTREADY", manager.deviceStatus);
        }

        [Fact]
        public void KeyRotationDeletesTheAccessTimeAndTheNextProcessMcRotatesTheKey()
        {
            TestMachine.UseRdCore();
            string accessTime = Path.Combine(TestMachine.InstallFolder, "last_acces_time_file");
            Assert.Equal(0, Program.ProcessMC());
            Assert.True(File.Exists(accessTime));

            var manager = new RDSManager();
            manager.init();
            // Deleting the access time file is expected to make the next ProcessMC rotate the key
            // and write the file again.
            manager.delete_Keystoreaccesstime();
            Assert.False(File.Exists(accessTime));

            Assert.Equal(0, Program.ProcessMC());
            Assert.True(File.Exists(accessTime));
            Assert.Equal(8, GlobalStatus.app_Status);
        }
    }
}
