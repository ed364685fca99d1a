using System;

namespace VELLENO.WIN._002
{
    /// <summary>
    /// Wraps a device id string and slices fixed-width VID and PID fields out of it.
    /// </summary>
    public class UsbDevice
    {
        public UsbDevice(string deviceId, string description)
        {
            DeviceId = deviceId;
            Description = description;
        }

        public string DeviceId { get; private set; }
        public string Description { get; private set; }

        public string VID
        {
            get { return GetIdentifierPart("VID_"); }
        }

        public string PID
        {
            get { return GetIdentifierPart("PID_"); }
        }

        /// <summary>
        /// Takes the four characters that follow the marker, so "USB\VID_1234&amp;PID_ABCD" gives
        /// "1234" for "VID_" and "ABCD" for "PID_", or an empty string when the marker is missing.
        /// </summary>
        private string GetIdentifierPart(string identifier)
        {
            var start = DeviceId.IndexOf(identifier, StringComparison.Ordinal);
            if (start < 0)
            {
                return string.Empty;
            }
            return DeviceId.Substring(start + identifier.Length).Substring(0, 4);
        }
    }
}
