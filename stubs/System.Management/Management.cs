// Stand-in for WMI (System.Management) under Mono, whose own only throws. Not Windows' code:
// only the members that the program calls. The machine's plugged-in devices are the lines of a
// text file, "DeviceID Description", named by PNP_DEVICES_FILE (read when a query runs or a
// watcher starts) or else pnp_devices.txt beside the exe. Queries over Win32_PnPEntity answer
// from it, and watchers poll it for lines added (__InstanceCreationEvent) or removed
// (__InstanceDeletionEvent).
namespace System.Management
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName] => GetPropertyValue(propertyName);

        public object GetPropertyValue(string propertyName)
        {
            // An unknown property gives null here, where System.Management throws a
            // ManagementException.
            return properties.TryGetValue(propertyName, out object value) ? value : null;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        /// <summary>
        /// A Win32_PnPEntity from a line of the devices file. HardwareID is the DeviceID without
        /// its instance part, as Windows reports it: USB\VID_28ED&amp;PID_1024.
        /// </summary>
        internal static ManagementObject FromLine(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 2);
            string deviceId = parts[0];
            int instance = deviceId.LastIndexOf('\\');
            var device = new ManagementObject();
            device.properties["DeviceID"] = deviceId;
            device.properties["Description"] = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            // Only one hardware ID is given, where Windows can list several for a device.
            device.properties["HardwareID"] = new[] { instance > 0 ? deviceId.Substring(0, instance) : deviceId };
            return device;
        }

        internal static string DevicesFile()
        {
            string path = Environment.GetEnvironmentVariable("PNP_DEVICES_FILE");
            return string.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pnp_devices.txt") : path;
        }

        internal static List<string> ReadDeviceLines(string path)
        {
            if (!File.Exists(path))
            {
                return new List<string>();
            }

            return File.ReadAllLines(path).Where(line => line.Trim().Length > 0).Select(line => line.Trim()).ToList();
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items)
        {
            this.items = items;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Select = new Regex(
            @"\bFROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s+LIKE\s+[""'](.*)[""'])?", RegexOptions.IgnoreCase);

        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// The scope is ignored, and every query reads the devices file.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
            : this(queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            var found = new List<ManagementBaseObject>();
            Match match = Select.Match(query);
            // Any class other than Win32_PnPEntity gives an empty collection. A WHERE clause other
            // than one LIKE test is ignored, so every device comes back. WMI would run either
            // query as written.
            if (match.Success && match.Groups[1].Value.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase))
            {
                Regex like = null;
                if (match.Groups[2].Success)
                {
                    string pattern = Regex.Escape(match.Groups[3].Value).Replace("%", ".*").Replace("_", ".");
                    like = new Regex("^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }

                foreach (string line in ManagementObject.ReadDeviceLines(ManagementObject.DevicesFile()))
                {
                    ManagementObject device = ManagementObject.FromLine(line);
                    if (like == null || like.IsMatch(device.GetPropertyValue(match.Groups[2].Value) as string ?? string.Empty))
                    {
                        found.Add(device);
                    }
                }
            }

            return new ManagementObjectCollection(found);
        }

        public void Dispose()
        {
        }
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
        {
            QueryString = queryOrEventClassName;
        }

        public string QueryString { get; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; }
    }

    public class ManagementEventWatcher : IDisposable
    {
        private static readonly Regex Event = new Regex(
            @"\bFROM\s+(__Instance(?:Creation|Deletion)Event)\s+WITHIN\s+([\d.]+)\s+WHERE\s+TargetInstance\s+ISA\s+'(\w+)'", RegexOptions.IgnoreCase);

        private readonly ManualResetEvent stopped = new ManualResetEvent(false);

        public WqlEventQuery Query { get; set; }

        public event EventArrivedEventHandler EventArrived;

        /// <summary>
        /// Polls the devices file at the query's WITHIN interval on a thread of its own, and
        /// raises EventArrived there for each line added or removed, as the query asks.
        /// </summary>
        public void Start()
        {
            Match match = Event.Match(Query.QueryString);
            if (!match.Success || !match.Groups[3].Value.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase))
            {
                // A query in any other form is ignored, so no event is ever raised, where WMI
                // would watch it or reject it with an exception.
                return;
            }

            bool creation = match.Groups[1].Value.Equals("__InstanceCreationEvent", StringComparison.OrdinalIgnoreCase);
            var interval = TimeSpan.FromSeconds(double.Parse(match.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture));
            string path = ManagementObject.DevicesFile();
            List<string> before = ManagementObject.ReadDeviceLines(path);
            var thread = new Thread(() =>
            {
                while (!stopped.WaitOne(interval))
                {
                    List<string> now;
                    try
                    {
                        now = ManagementObject.ReadDeviceLines(path);
                    }
                    catch (IOException)
                    {
                        continue;
                    }

                    foreach (string line in creation ? now.Except(before) : before.Except(now))
                    {
                        var newEvent = new ManagementBaseObject();
                        newEvent.properties["TargetInstance"] = ManagementObject.FromLine(line);
                        EventArrived?.Invoke(this, new EventArrivedEventArgs(newEvent));
                    }

                    before = now;
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            stopped.Set();
        }
    }
}
