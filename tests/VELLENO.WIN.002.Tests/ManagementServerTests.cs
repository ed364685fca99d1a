/*
 * Drives Program.ProcessMC through scripted RD core replies and checks its return value,
 * GlobalStatus.error_code and GlobalStatus.app_Status. Each test first calls
 * TestMachine.UseRdCore, which writes the script, clears ProcessMC's saved action and flags, and
 * runs InitializeProcess. ProcessMC then follows the next actions the core reports. The cases are
 * a full bring-up, one row per next action, resuming after a failure, and a second caller arriving
 * while a run is in progress.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace VELLENO.WIN._002.Tests
{
    public class ManagementServerTests
    {
        [Fact]
        public void BringUpRunsTheServersActionsToRdReady()
        {
            // Seven steps, one per action, end on NO_ACTION_NECESSARY. ProcessMC is expected to
            // pass through every update and retry action, finish at status 8 and leave a private
            // key file under keystore.
            TestMachine.UseRdCore(
                "step=0 KEY_ROTATION", "step=0 SOFTWARE_UPDATE", "step=0 UIDAI_CERT_UPDATE", "step=0 KEY_ROTATION_RETRY",
                "step=0 SOFTWARE_UPDATE_RETRY", "step=0 UIDAI_CERT_UPDATE_RETRY", "step=0 NO_ACTION_NECESSARY");
            Assert.Equal(0, Program.StartRDServer());
            Assert.Equal(0, Program.ProcessMC());
            Assert.Equal(8, GlobalStatus.app_Status);
            Assert.Equal(0, GlobalStatus.error_code);
            Assert.True(File.Exists(Path.Combine("keystore", "enc_private_key")));
            Assert.Equal("uidai_cert_force_update returned 0, next action NO_ACTION_NECESSARY", TestMachine.LastCoreStatus());
        }

        [Theory]
        [InlineData("-1 INIT_FAILED", -1, -6, 0)]
        [InlineData("0 INIT_RETRY", -2, -7, 0)]
        [InlineData("0 TIME_STAMP_SYNC", -3, -8, 0)]
        [InlineData("0 KEY_ROTATION;-1 KEY_ROTATION", -4, -9, 0)]
        [InlineData("0 KEY_ROTATION_RETRY;-1 KEY_ROTATION", -5, -10, 0)]
        [InlineData("0 SOFTWARE_UPDATE;-1 SOFTWARE_UPDATE", -6, -11, 0)]
        [InlineData("0 SOFTWARE_UPDATE_RETRY;-1 SOFTWARE_UPDATE", -7, -12, 0)]
        [InlineData("0 UIDAI_CERT_UPDATE;-1 UIDAI_CERT_UPDATE", -8, -13, 0)]
        [InlineData("0 UIDAI_CERT_UPDATE_RETRY;-1 UIDAI_CERT_UPDATE", -9, -14, 0)]
        [InlineData("0 DO_SOFTWARE_UPDATE", -10, -15, 0)]
        [InlineData("0 DEVICE_NOT_REGISTERED", -11, -16, 0)]
        [InlineData("0 NO_ACTION_NECESSARY;-1 NO_ACTION_NECESSARY", -12, -17, 0)]
        [InlineData("0 KEY_ROTATION;0 REBOOT_DEVICE", -12, 0, 9)]
        public void EachNextActionSetsItsStatus(string script, int returned, int errorCode, int appStatus)
        {
            // Each row is split on ';' and prefixed, so "0 KEY_ROTATION;-1 KEY_ROTATION" becomes
            // "step=0 KEY_ROTATION" and "step=-1 KEY_ROTATION". The REBOOT_DEVICE row expects -12
            // with error code 0 and status 9.
            TestMachine.UseRdCore(script.Split(';').Select(step => "step=" + step).ToArray());
            Assert.Equal(returned, Program.ProcessMC());
            Assert.Equal(errorCode, GlobalStatus.error_code);
            Assert.Equal(appStatus, GlobalStatus.app_Status);
        }

        [Fact]
        public void ProcessMcResumesTheActionThatAFailureLeft()
        {
            TestMachine.UseRdCore("step=0 NO_ACTION_NECESSARY", "step=-1 NO_ACTION_NECESSARY");
            Assert.Equal(-12, Program.ProcessMC());
            Assert.Equal(0, Program.ProcessMC());
            Assert.Equal(8, GlobalStatus.app_Status);
        }

        [Fact]
        public void ProcessMcCalledWhileItRunsWaitsForItsTurn()
        {
            TestMachine.UseRdCore("step=0 KEY_ROTATION_RETRY", "step=0 NO_ACTION_NECESSARY", "step=0 NO_ACTION_NECESSARY", "step=0 INIT_RETRY");
            // int.MinValue marks a worker that never finished, so the final assertion cannot pass
            // by default.
            int first = int.MinValue;
            var worker = new Thread(() => first = Program.ProcessMC());
            worker.Start();
            TestMachine.WaitUntil(() => TestMachine.LastCoreStatus() == "Init returned 0, next action KEY_ROTATION_RETRY");
            // The worker is inside its run at this point. This call is expected to wait for it and
            // then meet the script's fourth step, INIT_RETRY, which the theory maps to -2.
            Assert.Equal(-2, Program.ProcessMC());
            worker.Join();
            Assert.Equal(0, first);
        }
    }
}
