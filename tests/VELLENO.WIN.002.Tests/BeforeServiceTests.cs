/*
 * Checks how the device info and capture dialogs, and discovery itself, behave while no RD service
 * answers, and then while port 11100 holds a listener that replies with HTTP 500. The test brings
 * the core up and reads each dialog's result label. It then starts the failing listener on a
 * background thread before starting the server, so discovery has to look past the first port. The
 * server stays up afterwards, so the collection attribute puts this class in the collection that
 * the orderer runs first.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace VELLENO.WIN._002.Tests
{
    /// <summary>
    /// Runs before any other test starts the RD web service: nothing listens on ports 11100-11120
    /// until this test starts it behind a port that answers with an error.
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

            var failingPort = new TcpListener(IPAddress.Loopback, 11100);
            failingPort.Start();
            // Serves one request per connection: it reads up to 4096 bytes, answers 500 with an
            // empty body and closes. AcceptTcpClient throws once Stop is called in the finally
            // block, and the catch ends the loop.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = failingPort.AcceptTcpClient())
                        {
                            client.GetStream().Read(new byte[4096], 0, 4096);
                            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 500 Internal Server Error\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            client.GetStream().Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    // The listener is stopped.
                }
            }) { IsBackground = true }.Start();
            try
            {
                Assert.Equal(0, Program.StartRDServer());
                var manager = new RDSManager();
                manager.init();
                // Expects discovery to pass over the erroring 11100 and settle on 11101.
                Assert.StartsWith("READY|http://127.0.0.1:11101|", manager.DiscoverDeviceWithFormat());
            }
            finally
            {
                failingPort.Stop();
            }
        }
    }
}
