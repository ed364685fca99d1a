/*
 * Checks how Program picks the scanner out of the PnP devices listed in the file that
 * TestMachine.UseDevices names through PNP_DEVICES_FILE, and how the hardware watcher reacts when
 * that file changes. Rewriting the file is how a test plugs or unplugs a device. The tests then
 * poll GlobalStatus or the core's last status until the expected reaction shows.
 */
using System.IO;
using System.Threading;
using RDService;
using Xunit;

namespace VELLENO.WIN._002.Tests
{
    public class ScannerTests
    {
        [Fact]
        public void DoWorkWaitsForTheScannerThenBringsItUp()
        {
            string devices = TestMachine.UseDevices(TestMachine.Hub);
            TestMachine.UseRdCore();
            Program.deviceType = "0";
            var worker = new Thread(Program.DoWork) { IsBackground = true };
            worker.Start();
            try
            {
                // With only the hub listed, DoWork is expected to report error -20 and keep
                // deviceType at "0".
                TestMachine.WaitUntil(() => GlobalStatus.error_code == -20);
                Assert.Equal("0", Program.deviceType);

                File.AppendAllLines(devices, new[] { TestMachine.Scanner });
                // Appending the scanner should let DoWork set deviceType to "1" and run ProcessMC
                // to status 8, with ProcessMCStatus cleared once it is done.
                TestMachine.WaitUntil(() => GlobalStatus.app_Status == 8 && !GlobalRdStatus.ProcessMCStatus);
                Assert.Equal("1", Program.deviceType);
                var manager = new RDSManager();
                manager.init();
                Assert.StartsWith("READY|", manager.DiscoverDeviceWithFormat());
            }
            finally
            {
                // Aborts the worker so that its loop does not carry on into later tests.
                worker.Abort();
            }
        }

        [Fact]
        public void OnlyTheScannersVidAndPidAreDetected()
        {
            // Each extra entry misses in one way: another PID, VID and PID swapped, or a HID
            // prefix instead of USB.
            TestMachine.UseDevices(TestMachine.Hub, @"USB\VID_28ED&PID_1025\0002 Other", @"USB\VID_1024&PID_28ED\0003 Swapped", @"HID\VID_28ED&PID_1024\0004 Not USB");
            Program.deviceType = "0";
            Program.detectBiometricScanner();
            Assert.Equal("0", Program.deviceType);
        }

        [Fact]
        public void UnplugDetachesAndPlugAttachesThenRunsProcessMc()
        {
            string devices = TestMachine.UseDevices(TestMachine.Hub, TestMachine.Scanner);
            TestMachine.UseRdCore("attach=-10");
            Program.deviceType = "1";
            using (new Program.HardwareWatcher())
            {
                File.WriteAllLines(devices, new[] { TestMachine.Hub });
                TestMachine.WaitUntil(() => TestMachine.LastCoreStatus() == "detach_device returned 0");

                File.WriteAllLines(devices, new[] { TestMachine.Hub, TestMachine.Scanner });
                TestMachine.WaitUntil(() => GlobalStatus.app_Status == 8);
                Assert.StartsWith("uidai_cert_force_update", TestMachine.LastCoreStatus());
            }
        }

        [Fact]
        public void AnotherDeviceNeitherAttachesNorDetaches()
        {
            string devices = TestMachine.UseDevices(TestMachine.Hub, TestMachine.Scanner);
            TestMachine.UseRdCore();
            Program.deviceType = "1";
            using (new Program.HardwareWatcher())
            {
                File.WriteAllLines(devices, new[] { TestMachine.Scanner, @"USB\VID_0BDA&PID_8153\0005 Ethernet" });
                // Gives the watcher time to react. The last status is still the one from
                // Initialize_process, which shows that no attach or detach ran.
                Thread.Sleep(5000);
                Assert.Equal("Initialize_process returned 0", TestMachine.LastCoreStatus());
            }
        }
    }
}
