namespace VELLENO.WIN._002
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The calls into the vendor's native RD core. Each returns the core's status code and
    /// writes its ANSI text into the buffer that the caller allocates.
    /// </summary>
    public static class Helper
    {
        private const string RdCore = "RDCore.dll";

        [DllImport(RdCore)]
        public static extern int Init(IntPtr nextAction);

        [DllImport(RdCore, CharSet = CharSet.Ansi)]
        public static extern int Initialize_process(string deviceName);

        [DllImport(RdCore)]
        public static extern int Start_RDservice();

        [DllImport(RdCore)]
        public static extern int attach_device();

        [DllImport(RdCore)]
        public static extern int detach_device();

        [DllImport(RdCore)]
        public static extern int Key_Rotation(IntPtr nextAction, IntPtr pubkeyPath);

        [DllImport(RdCore)]
        public static extern int Software_Update(IntPtr nextAction);

        [DllImport(RdCore)]
        public static extern int uidai_cert_update(IntPtr nextAction);

        [DllImport(RdCore)]
        public static extern int uidai_cert_force_update(IntPtr nextAction);

        [DllImport(RdCore)]
        public static extern int Get_Last_RDservice_Status(IntPtr status);
    }
}
