namespace VELLENO.WIN._002
{
    /// <summary>
    /// The status codes that the worker thread sets and the tray's status item reads.
    /// </summary>
    public static class GlobalStatus
    {
        /// <summary>
        /// The last success step of the management-server actions, 0 when none.
        /// </summary>
        public static int app_Status;

        /// <summary>
        /// The last error, 0 when none.
        /// </summary>
        public static int error_code;
    }
}

namespace RDService
{
    /// <summary>
    /// Whether the RD service is started, and whether ProcessMC is running now.
    /// </summary>
    public static class GlobalRdStatus
    {
        public static bool RdStatus;

        public static bool ProcessMCStatus;
    }
}
