using Xunit;

namespace VELLENO.WIN._002.Tests
{
    /// <summary>
    /// Runs before any test starts the RD web service: nothing listens on ports 11100-11120.
    /// </summary>
    [Collection(ServiceStartsLast.BeforeService)]
    public class BeforeServiceTests
    {
        [Fact]
        public void DeviceInfoAndCaptureReportTheFailedDiscovery()
        {
            TestMachine.UseRdCore();
            using (var icon = new ProcessIcon())
            {
                icon.Display();
                Assert.Equal("Device Discovery Failed", TestMachine.ReadDialog(() => TestMachine.Click(icon, "DeviceInfo_Click"), "DeviceInfo", "labelInfo"));
            }

            using (var capture = new Capture())
            {
                string shown = TestMachine.ReadDialog(() => capture.ShowDialog(), "Capture", "labelResult", "Capturing, please place your finger on the scanner...");
                Assert.Equal("Device Discovery Failed", shown);
            }
        }
    }
}
