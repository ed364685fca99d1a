using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using RDService;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("VELLENO.WIN._002.Tests.ServiceStartsLast", "VELLENO.WIN.002.Tests")]

namespace VELLENO.WIN._002.Tests
{
    /// <summary>
    /// The RD web service cannot be stopped once started, so the collection that needs nothing
    /// listening runs first.
    /// </summary>
    public class ServiceStartsLast : ITestCollectionOrderer
    {
        public const string BeforeService = "Before the RD service starts";

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(collection => collection.DisplayName != BeforeService);
        }
    }

    /// <summary>
    /// An installed program as Main lays it out: ProgramFiles(x86)\Ixveren\VELLENO.WIN.002 with
    /// its config.ini, as the working directory, and the RD core stand-in's data file.
    /// </summary>
    internal static class TestMachine
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "rd-tests-" + Guid.NewGuid().ToString("N"));

        public static readonly string InstallFolder = Path.Combine(Root, "Ixveren", "VELLENO.WIN.002");

        public const string Scanner = @"USB\VID_28ED&PID_1024\0001 Aratek A600";

        public const string Hub = @"USB\ROOT_HUB30\4&1D2A5B3&0&0 USB Root Hub";

        static TestMachine()
        {
            Directory.CreateDirectory(InstallFolder);
            File.WriteAllText(Path.Combine(InstallFolder, "config.ini"), "[config]\r\nis_ssl_enable=0\r\n");
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Root);
            Environment.CurrentDirectory = InstallFolder;
            Program.FillHashTableWithVIDPID();
        }

        /// <summary>
        /// Writes the RD core's data file (the device, then the given lines) and brings the core
        /// up with it through Program.InitializeProcess, with ProcessMC's state cleared.
        /// </summary>
        public static void UseRdCore(params string[] lines)
        {
            string data = Path.Combine(Root, "rdcore-" + Guid.NewGuid().ToString("N") + ".ini");
            File.WriteAllLines(data, new[]
            {
                "serial=SN-4711", "dpId=DP.TEST", "rdsId=RDS.TEST", "rdsVer=2.1.7", "mi=MI.A600", "mc=CERT", "dc=DC-99",
            }.Concat(lines));
            Environment.SetEnvironmentVariable("RD_CORE_DATA", data);
            typeof(Program).GetField("nextAction", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
            GlobalRdStatus.ProcessMCStatus = false;
            GlobalStatus.app_Status = 0;
            GlobalStatus.error_code = 0;
            Assert.Equal(0, Program.InitializeProcess());
        }

        /// <summary>
        /// Lists the devices of a new PnP devices file and points WMI at it.
        /// </summary>
        public static string UseDevices(params string[] devices)
        {
            string file = Path.Combine(Root, "pnp-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, devices);
            Environment.SetEnvironmentVariable("PNP_DEVICES_FILE", file);
            return file;
        }

        public static string LastCoreStatus()
        {
            IntPtr buffer = Marshal.AllocHGlobal(256);
            try
            {
                Helper.Get_Last_RDservice_Status(buffer);
                return Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 30)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs a tray menu item's handler as the menu does.
        /// </summary>
        public static void Click(ProcessIcon icon, string handler)
        {
            typeof(ProcessIcon).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { null, EventArgs.Empty });
        }

        public static string Text(Form form, string control)
        {
            return form.Controls.Find(control, true)[0].Text;
        }

        /// <summary>
        /// Opens a modal dialog, and once its label no longer reads whileText, reads the label
        /// and closes the dialog.
        /// </summary>
        public static string ReadDialog(Action open, string formName, string label, string whileText = null)
        {
            string seen = null;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                DateTime deadline = DateTime.Now.AddSeconds(60);
                timer.Tick += (sender, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == formName);
                    if (form != null && (Text(form, label) != whileText || DateTime.Now > deadline))
                    {
                        seen = Text(form, label);
                        timer.Stop();
                        form.Close();
                    }
                };
                timer.Start();
                open();
            }

            return seen;
        }
    }
}
