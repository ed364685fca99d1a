/*
 * Locates a local service that answers custom HTTP methods on a loopback port, then asks it for
 * device information or a capture. init reads config.ini to choose http or https through the
 * static isHttp flag. DiscoverDeviceWithFormat walks ports 11100 to 11120, and
 * ParseDiscoverDeviceXML stores the found base URL, status, info path and capture path in instance
 * fields. Capture and GetDeviceInfo build their URIs from those fields, so discovery must run
 * first on the same instance, as both test_ methods do. Requests go through HttpCallRDService or
 * HttpCaptureCall, which turn 401 and 404 replies into no result.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
namespace VELLENO.WIN._002
{
    using System;
    using System.Text;
    using System.Xml;
    using System.Net;
    using System.Security.Cryptography;
    using System.IO;

    public class RDSManager
    {
        /// <summary>
        /// Static, so one init call sets the scheme for every instance; true selects http and false
        /// https in DiscoverDeviceWithFormat.
        /// </summary>
        public static bool isHttp { get; set; }
        public string rd_service_status = "";
        public string Rd_url = "";
        /// <summary>
        /// Status attribute from the discovery reply. Capture runs only when it equals READY
        /// exactly, and a failed discovery clears it.
        /// </summary>
        public string deviceStatus = "";
        /// <summary>
        /// Appended directly to Rd_url, with no separator added, to form the device info URI;
        /// capturePath is used the same way for capture.
        /// </summary>
        public string infoPath = "";
        public string capturePath = "";
        public string deviceCode = string.Empty;
        public string dpid = string.Empty;
        public string rdsid = string.Empty;
        public string rdver = string.Empty;
        public string mi = string.Empty;

        public bool RD_installed = false;
        public bool rdDiscover = false;
        public bool RD_info_read = false;

        /// <summary>
        /// Reads is_ssl_enable from the config section: exactly "0" gives http, and any other value
        /// gives https. RD_installed becomes true unless reading the file throws
        /// FileNotFoundException; other exceptions leave the method. The return value is -1 in both
        /// outcomes.
        /// </summary>
        public int init()
        {
            string filepath = Path.Combine(Path.Combine(ProgramFilesx86(), "Ixveren\\VELLENO.WIN.002"), "config.ini");
            isHttp = true;
            RD_installed = false;
            try
            {
                IniFile myIni = new IniFile(filepath);
                string ssl_enable = myIni.IniReadValue("config", "is_ssl_enable");
                if (ssl_enable == "0")
                {
                    isHttp = true;
                }
                else
                {
                    isHttp = false;
                }
                RD_installed = true;
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine("RD Service Config file missing - RD may not be installed in this system");
                RD_installed = false;
            }
            return -1;
        }

        /// <summary>
        /// A 64-bit process, or a 32-bit process on 64-bit Windows where PROCESSOR_ARCHITEW6432 is
        /// set, gets ProgramFiles(x86); otherwise ProgramFiles is used.
        /// </summary>
        private string ProgramFilesx86()
        {
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Removes last_acces_time_file from the install folder if present; nothing happens when it
        /// is absent.
        /// </summary>
        public void delete_Keystoreaccesstime()
        {
            string filepath = Path.Combine(ProgramFilesx86(), "Ixveren\\VELLENO.WIN.002");

            if (File.Exists(Path.Combine(filepath, "last_acces_time_file")))
            {
                File.Delete(Path.Combine(filepath, "last_acces_time_file"));
            }
            return;
        }

        public string DiscoverDeviceWithFormat()
        {
            int startPort = 11100;
            int endPort = 11120;

            string response = string.Empty;
            string rdStatus = string.Empty;
            string uriSchema = string.Empty;

            if (isHttp == true)
            {
                uriSchema = "http";
            }
            else
            {
                uriSchema = "https";
            }


            bool ResFlag = false;
            for (int port = startPort; port <= endPort; port++)
            {
                // A port that answers with another HTTP error, or with a reply that does not
                // parse, is passed over like one that does not answer.
                try
                {
                    string uri = uriSchema + "://127.0.0.1" + ":" + port.ToString();
                    response = HttpCallRDService(uri, 2);
                    if (response != null)
                    {
                        response = HttpCallRDService(uri, 0);
                        if (response != null && response.Length > 0)
                        {
                            rdStatus = ParseDiscoverDeviceXML(uri, response);
                            ResFlag = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                if (ResFlag == true)
                    break;
            }

            // A successful parse always yields a string containing separators, so an empty string
            // here means no port succeeded.
            if (string.IsNullOrEmpty(rdStatus))
            {
                rdDiscover = false;
                deviceStatus = string.Empty;
            }
            else
                rdDiscover = true;

            return rdStatus;
        }

        /// <summary>
        /// Option 0 sends RDSERVICE and option 1 sends DEVICEINFO, each with a 4-second timeout.
        /// Any other value sends OPTIONS with an Origin header and a 1-second timeout. The body is
        /// decoded as ASCII, so bytes above 127 become '?'. Returns null for 401 or 404 and for
        /// failures with no HTTP response, such as a refused connection or a timeout; other HTTP
        /// error statuses are rethrown.
        /// </summary>
        public string HttpCallRDService(string uri, int option)
        {
            byte[] response;
            string captureResponse = null;
            ExtendedWebClient wc = new ExtendedWebClient();
            // The handler accepts a certificate with no policy errors, or any certificate when the
            // request targets a loopback address.
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None || IsLocalRequest(sender);
            using (wc)
            {
                try
                {
                    if (option == 0)
                    {
                        wc.Timeout = 4000;
                        response = wc.UploadData(uri, "RDSERVICE", new byte[0]);
                    }
                    else if (option == 1)
                    {
                        wc.Timeout = 4000;
                        response = wc.UploadData(uri, "DEVICEINFO", new byte[0]);
                    }
                    else
                    {
                        wc.Timeout = 1000;
                        wc.Headers.Add("Origin", "RD_Client");
                        response = wc.UploadData(uri, "OPTIONS", new byte[0]);
                    }
                    captureResponse = System.Text.Encoding.ASCII.GetString(response);
                }
                catch (WebException we)
                {
                    if (we.Response is HttpWebResponse)
                    {
                        var statusCode = ((HttpWebResponse)we.Response).StatusCode;
                        if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.NotFound)
                        {
                            captureResponse = null;
                        }
                        else
                            throw we;
                    }
                }
            }
            return captureResponse;
        }

        /// <summary>
        /// sender is the HttpWebRequest when the request raised the validation; anything else
        /// counts as non-local.
        /// </summary>
        private static bool IsLocalRequest(object sender)
        {
            var request = sender as HttpWebRequest;
            return request != null && request.RequestUri != null && request.RequestUri.IsLoopback;
        }

        /// <summary>
        /// Sends the XML as a CAPTURE request body and returns only the errCode attribute of the
        /// first Resp element, not the reply itself. An empty reply, a 401 or 404, or a failure
        /// with no HTTP response gives an empty string. A reply that is not XML, or that lacks Resp
        /// or errCode, throws.
        /// </summary>
        public string HttpCaptureCall(string uri, string inputXml)
        {
            byte[] response;
            string captureResponse = null;
            // Plain WebClient, so this request uses the default timeout rather than an
            // ExtendedWebClient timeout.
            WebClient wc = new WebClient();
            string errCode = string.Empty;
            using (wc)
            {
                try
                {
                    response = wc.UploadData(uri, "CAPTURE", Encoding.ASCII.GetBytes(inputXml));

                    captureResponse = Encoding.ASCII.GetString(response);
                    if (!string.IsNullOrEmpty(captureResponse))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(captureResponse);
                        errCode = doc.GetElementsByTagName("Resp")[0].Attributes["errCode"].Value;
                    }
                }
                catch (WebException we)
                {
                    if (we.Response is HttpWebResponse)
                    {
                        var statusCode = ((HttpWebResponse)we.Response).StatusCode;
                        if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.NotFound)
                        {
                            captureResponse = null;
                        }
                        else throw we;
                    }
                }
            }
            return errCode;
        }

        /// <summary>
        /// Expects the first RDService element to carry status, and every child node to be an
        /// element with an id. Ids are matched case-insensitively against capture and deviceinfo, a
        /// later match overwriting an earlier one, and other ids are ignored. A path stays empty
        /// when no child matched it.
        /// </summary>
        public string ParseDiscoverDeviceXML(string url, string inputXML)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(inputXML);
            string rd_status = doc.GetElementsByTagName("RDService")[0].Attributes["status"].Value;
            string capturePath = "";
            string infoPath = "";
            XmlNodeList nodes = doc.GetElementsByTagName("RDService")[0].ChildNodes;

            foreach (XmlNode node in nodes)
            {
                if (node.Attributes["id"].Value.ToLower() == "capture")
                {
                    capturePath = node.Attributes["path"].Value;
                }
                else if (node.Attributes["id"].Value.ToLower() == "deviceinfo")
                {
                    infoPath = node.Attributes["path"].Value;
                }
            }

            string rdStatus = rd_status + "|" + url + "|" + infoPath + "|" + capturePath;
            // The fields are written only after parsing has finished, so a reply that throws
            // leaves earlier values in place. The locals shadow the fields, which is why the this
            // prefix is used.
            Rd_url = url;
            deviceStatus = rd_status;
            this.infoPath = infoPath;
            this.capturePath = capturePath;

            return rdStatus;
        }

        /// <summary>
        /// Without a successful discovery first, deviceStatus is not READY and the empty string
        /// comes back without any request.
        /// </summary>
        public string Capture()
        {
            string uri = string.Empty;
            string capturedPID = "<PidOptions ver=\"1.0\"><Opts env=\"S\" fCount=\"1\" fType=\"0\" format=\"0\" pidVer=\"2.0\" timeout=\"30000\"/>" +
                                                "<Demo></Demo>" +
                                                "<CustOpts></CustOpts>" +
                                                "<Bios></Bios>" +
                                    "</PidOptions>";
            string result = string.Empty;
            if (!string.IsNullOrEmpty(deviceStatus) && deviceStatus == "READY")
            {
                uri = Rd_url + capturePath;
                try
                {
                    // Any exception, including an unparseable reply or a rethrown HTTP error,
                    // leaves result empty.
                    result = HttpCaptureCall(uri, capturedPID);
                }
                catch (Exception ex)
                {

                }
            }
            return result;

        }

        /// <summary>
        /// Returns -1 with a message when discovery or capture gives nothing; otherwise returns
        /// "0|" plus the errCode. An errCode of 5 therefore gives "0|5".
        /// </summary>
        public string test_FP_Capture()
        {
            string result = string.Empty;
            string urlList = string.Empty;

            urlList = DiscoverDeviceWithFormat();
            if (string.IsNullOrEmpty(urlList))
            {
                return "-1|Device Discovery Failed";
            }
            else
            {
                result = Capture();
                if (string.IsNullOrEmpty(result))
                {
                    return "-1|Capture call Failed";
                }
                else
                {
                    return "0|" + result;
                }
            }
        }

        /// <summary>
        /// Returns -1 if discovery fails and -2 if DEVICEINFO returns nothing. Otherwise returns
        /// 0|serial|mi|dpId|rdsId|rdsVer|dc, where serial is the value of the first Param element.
        /// A reply missing any of these attributes throws out of this method. The values are not
        /// copied into the fields of the same names.
        /// </summary>
        public string test_Device_Info()
        {
            string urlList = string.Empty;
            String result = String.Empty;

            urlList = DiscoverDeviceWithFormat();
            if (string.IsNullOrEmpty(urlList))
            {
                return "-1|Device Discovery Failed";
            }

            string strDeviceInfo = String.Empty;
            String dc, dpId, rdsId, rdsVer, mi, serial_num;
            strDeviceInfo = GetDeviceInfo();

            if (!(String.IsNullOrEmpty(strDeviceInfo)))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strDeviceInfo);
                dc = doc.GetElementsByTagName("DeviceInfo")[0].Attributes["dc"].Value;
                dpId = doc.GetElementsByTagName("DeviceInfo")[0].Attributes["dpId"].Value;
                rdsId = doc.GetElementsByTagName("DeviceInfo")[0].Attributes["rdsId"].Value;
                rdsVer = doc.GetElementsByTagName("DeviceInfo")[0].Attributes["rdsVer"].Value;
                mi = doc.GetElementsByTagName("DeviceInfo")[0].Attributes["mi"].Value;
                serial_num = doc.GetElementsByTagName("Param")[0].Attributes["value"].Value;
                result = "0" + "|" + serial_num + "|" + mi + "|" + dpId + "|" + rdsId + "|" + rdsVer + "|" + dc;

            }
            else
            {
                result = "-2|Get Device Info Failed";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Null means a 401, a 404 or no response; an empty string means an exception was
        /// swallowed. Callers test for both.
        /// </summary>
        private string GetDeviceInfo()
        {
            string apiResponse = string.Empty;
            string uri = Rd_url + infoPath;
            try
            {
                apiResponse = HttpCallRDService(uri, 1);
            }

            catch (Exception ex)
            {

            }
            return apiResponse;

        }

    }

    /// <summary>
    /// Applies one Timeout, in milliseconds, to both the request and stream reads. The cast assumes
    /// http or https URIs.
    /// </summary>
    public class ExtendedWebClient : WebClient
    {
        public int Timeout { get; set; }
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest lWebRequest = base.GetWebRequest(uri);
            lWebRequest.Timeout = Timeout;
            ((HttpWebRequest)lWebRequest).ReadWriteTimeout = Timeout;
            return lWebRequest;
        }
    }

}
