/*
 * Covers the helpers that need neither the RD service nor the scanner: proxy address checks, VID
 * and PID slicing from a device instance ID, INI reading and writing, and parsing of the discovery
 * XML. Only the INI test touches disk, using a fresh file under TestMachine.Root.
 */
using System;
using System.IO;
using VELLENO.WIN._002.Utilities;
using Xunit;

namespace VELLENO.WIN._002.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// "1..2.3" has four parts, but its empty part fails it; 256 fails for being over 255, and
        /// null fails outright.
        /// </summary>
        [Theory]
        [InlineData("192.168.1.10", true)]
        [InlineData("256.1.1.1", false)]
        [InlineData("1.2.3", false)]
        [InlineData("1..2.3", false)]
        [InlineData(null, false)]
        public void ValidIpNeedsFourPartsFrom0To255(string ip, bool valid)
        {
            Assert.Equal(valid, ValidateAddress.IsValidIP(ip));
        }

        /// <summary>
        /// The rows sit on both edges: 65535 passes while 0 and 65536 fail, and text that is not
        /// numeric or is empty is refused.
        /// </summary>
        [Theory]
        [InlineData("65535", true)]
        [InlineData("0", false)]
        [InlineData("65536", false)]
        [InlineData("port", false)]
        [InlineData("", false)]
        public void ValidPortIsFrom1To65535(string port, bool valid)
        {
            Assert.Equal(valid, ValidateAddress.IsValidPort(port));
        }

        [Fact]
        public void UsbDeviceSlicesVidAndPid()
        {
            var device = new UsbDevice(@"USB\VID_28ED&PID_1024\0001", "Aratek A600");
            Assert.Equal("28ED", device.VID);
            Assert.Equal("1024", device.PID);
            // A root hub ID has no VID_ segment, so VID comes back empty instead of throwing.
            Assert.Empty(new UsbDevice(@"USB\ROOT_HUB30\4&1D2A5B3&0&0", "USB Root Hub").VID);
        }

        [Fact]
        public void IniFileReadsWritesInPlaceAndTellsAMissingFile()
        {
            string path = Path.Combine(TestMachine.Root, Guid.NewGuid().ToString("N") + ".ini");
            var ini = new IniFile(path);
            // The file does not exist yet, so reading throws instead of returning empty.
            Assert.Throws<FileNotFoundException>(() => ini.IniReadValue("config", "version"));

            File.WriteAllText(path, "; settings\r\n[other]\r\nversion=9\r\n\r\n[Config]\r\n Version = 1.2 \r\nproxy_ip=\r\n\r\n[last]\r\nx=1\r\n");
            // Section and key match without regard to case, and " Version = 1.2 " reads as "1.2".
            // A missing key or section gives an empty string.
            Assert.Equal("1.2", ini.IniReadValue("config", "version"));
            Assert.Equal(string.Empty, ini.IniReadValue("config", "proxy_port"));
            Assert.Equal(string.Empty, ini.IniReadValue("absent", "version"));

            var helper = new IniFileHelper(path);
            helper.Write("config", "version", "2.0");
            helper.Write("config", "proxy_port", "8080");
            helper.Write("new", "mi", "A600");
            // The existing line is rewritten in place with the key as the caller spelled it. A new
            // key goes after the section's last entry, before its blank line, and a new section
            // goes at the end of the file. The same key under [other] stays untouched.
            Assert.Equal(
                new[] { "; settings", "[other]", "version=9", "", "[Config]", "version=2.0", "proxy_ip=", "proxy_port=8080", "", "[last]", "x=1", "[new]", "mi=A600" },
                File.ReadAllLines(path));
            Assert.Equal("9", ini.IniReadValue("other", "version"));
        }

        [Fact]
        public void ParseDiscoverDeviceXmlKeepsStatusAndPaths()
        {
            var manager = new RDSManager();
            string parsed = manager.ParseDiscoverDeviceXML(
                "http://127.0.0.1:11101",
                "<RDService status=\"NOTREADY\" info=\"x\"><Interface id=\"DEVICEINFO\" path=\"/getDeviceInfo\"/><Interface id=\"CAPTURE\" path=\"/capture\"/></RDService>");
            Assert.Equal("NOTREADY|http://127.0.0.1:11101|/getDeviceInfo|/capture", parsed);
            Assert.Equal("NOTREADY", manager.deviceStatus);
            Assert.Equal("/capture", manager.capturePath);
            Assert.Equal("http://127.0.0.1:11101", manager.Rd_url);
        }
    }
}
