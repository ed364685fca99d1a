namespace VELLENO.WIN._002
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows' check of a file's Authenticode signature: the file's hash against its signature,
    /// and the signing certificate's chain.
    /// </summary>
    public static class WinTrust
    {
        private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public int cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public int cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public int dwUIChoice;
            public int fdwRevocationChecks;
            public int dwUnionChoice;
            public IntPtr pFile;
            public int dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public int dwProvFlags;
            public int dwUIContext;
            public IntPtr pSignatureSettings;
        }

        [DllImport("wintrust.dll")]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid action, ref WinTrustData data);

        /// <summary>
        /// Returns 0 when the file is signed and unchanged since, or else the error code.
        /// </summary>
        public static int VerifyFile(string path)
        {
            var file = new WinTrustFileInfo { cbStruct = Marshal.SizeOf(typeof(WinTrustFileInfo)), pcwszFilePath = path };
            IntPtr filePtr = Marshal.AllocHGlobal(file.cbStruct);
            Marshal.StructureToPtr(file, filePtr, false);
            try
            {
                // No UI, revocation left to the caller's chain check, the file as the subject.
                var data = new WinTrustData { cbStruct = Marshal.SizeOf(typeof(WinTrustData)), dwUIChoice = 2, dwUnionChoice = 1, pFile = filePtr };
                return WinVerifyTrust(IntPtr.Zero, GenericVerifyV2, ref data);
            }
            finally
            {
                Marshal.DestroyStructure(filePtr, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(filePtr);
            }
        }
    }
}
