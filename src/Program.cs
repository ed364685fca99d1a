/*
 * Runs a Windows tray process that waits for a USB device whose VID/PID appears in a lookup table,
 * checks the signatures of native libraries, and then drives a native device-management sequence
 * through the Helper calls. Main rejects Windows versions below 10 and enforces a single instance
 * with a named mutex. It verifies DLL signatures, starts DoWork on a worker thread, and runs the
 * message loop behind the tray icon on the main thread. DoWork finds the device, initializes the
 * native process, starts the RD server, and then loops on ProcessMC, a state machine driven by
 * action strings that native code returns. HardwareWatcher reacts to WMI plug and unplug events by
 * attaching or detaching the device and rerunning ProcessMC. The static fields deviceType,
 * hashtable and nextAction, and the GlobalStatus and GlobalRdStatus values, are shared by the
 * worker thread and the watcher's event threads.
 */
namespace VELLENO.WIN._002
{
    using VELLENO.WIN._002.Utilities;
    using log4net;
    using RDService;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Program class
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The mutex
        /// </summary>
        private static Mutex mutex;

        /// <summary>
        /// The wait handle
        /// </summary>


        private static EventWaitHandle waitHandle;

        /// <summary>
        /// Holds the SerialPort most recently built by GetPortForiSignDevice. That method opens and
        /// closes it at once, only to test that the port can be opened.
        /// </summary>
        private static SerialPort _port;

        /// <summary>
        /// The next action
        /// </summary>
        private static string nextAction = string.Empty;

        /// <summary>
        /// The log
        /// </summary>
        public static ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// The device type
        /// </summary>
        public static string deviceType = string.Empty;
        /// <summary>
        /// The hashtable
        /// </summary>
        private static Hashtable hashtable = null;
        /// <summary>
        /// The watcher
        /// </summary>
        private static HardwareWatcher watcher = null;

        /// <summary>
        /// Processes the mc.
        /// </summary>
        /// <returns>The status</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int ProcessMC()
        {
            // Marks a run as in progress; the device-arrival handler polls this flag and waits
            // while it is true. Every return statement below sets it back to false. The
            // Synchronized attribute on this static method lets only one thread execute it at a
            // time, so the worker loop and the watcher's event threads take turns rather than
            // running the native sequence together.
            GlobalRdStatus.ProcessMCStatus = true;

            // nextAction survives between calls. When it is empty the run starts with the native
            // Init call, so retVal begins at -1 and stays there if Init throws. When an earlier
            // run left an action pending, Init is skipped and retVal starts at 0, so the state
            // machine below resumes from that action.
            int retVal = string.IsNullOrEmpty(nextAction) ? -1 : 0;

            if (string.IsNullOrEmpty(nextAction))
            {
                // The native calls in this file write their status as an ANSI string into a
                // 100-byte unmanaged buffer. The caller owns the buffer and frees it in finally,
                // even when the call throws.
                IntPtr statusPtr = Marshal.AllocHGlobal(100);
                try
                {
                    retVal = Helper.Init(statusPtr);
                    // The status text is copied into a managed string before the finally block
                    // frees the buffer, so nextAction never points into freed memory.
                    nextAction = Marshal.PtrToStringAnsi(statusPtr);
                }
                catch (System.Exception ex)
                {
                    // An exception is only logged; retVal is still -1 from its initial value, so
                    // the check below ends the run.
                    log.Error(ex.Message);
                }
                finally
                {
                    Marshal.FreeHGlobal(statusPtr);
                }
            }

            // A nonzero Init result, or an exception that left retVal at -1, publishes error_code
            // -6 and app_Status 0. It also clears nextAction, so the next call starts again at
            // Init.
            if (retVal != 0)
            {
                GlobalRdStatus.ProcessMCStatus = false;
                GlobalStatus.error_code = -6;
                GlobalStatus.app_Status = 0;
                nextAction = string.Empty;
                return -1;
            }

            // INIT_RETRY and TIME_STAMP_SYNC are handled before the loop because both end the run
            // at once. Each one clears nextAction, so the following call goes through Init again.
            if (nextAction == "INIT_RETRY")
            {
                GlobalStatus.error_code = -7;
                GlobalStatus.app_Status = 0;
                GlobalRdStatus.ProcessMCStatus = false;
                nextAction = string.Empty;
                return -2;
            }
            else if (nextAction == "TIME_STAMP_SYNC")
            {
                GlobalStatus.error_code = -8;
                GlobalStatus.app_Status = 0;
                // The time-sync case asks the user to correct the clock, then detaches the device
                // and waits 60000 ms (one minute) before returning -3. The caller's next retry
                // therefore comes no sooner than that.
                InstructUserToUpdateTime();
                DetachDeviceAndTryAgain(60000);
                GlobalRdStatus.ProcessMCStatus = false;
                nextAction = string.Empty;
                return -3;
            }

            // Each successful step overwrites nextAction with the action string the native call
            // returns, and the loop dispatches on it again. For example, KEY_ROTATION succeeding
            // with NO_ACTION_NECESSARY sets app_Status 2, then loops into the forced certificate
            // update and the keystore file check, and returns 0 if both pass.
            while (true)
            {
                if (nextAction == "KEY_ROTATION")
                {
                    // On failure nextAction keeps whatever DoKeyRotation reported, so the next
                    // ProcessMC call resumes from that action. If the native call threw, the
                    // reported action is empty and the next call restarts at Init. The same holds
                    // for the other failing steps below.
                    retVal = DoKeyRotation(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -9;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        return -4;
                    }
                    // A success code is published while the loop keeps going; the value is
                    // overwritten by later steps in the same run, so callers see the status of the
                    // last step reached.
                    GlobalStatus.app_Status = 2; // Key rotation success
                    GlobalStatus.error_code = 0;
                }
                else if (nextAction == "KEY_ROTATION_RETRY")
                {
                    // Retry variants wait 5000 ms before repeating the same native call. They
                    // publish their own codes, so app_Status 3 tells a retried rotation apart from
                    // a first-try success of 2, and errors -10/-5 tell a retry failure apart from
                    // -9/-4.
                    Thread.Sleep(5000);
                    retVal = DoKeyRotation(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -10;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        return -5;
                    }
                    GlobalStatus.app_Status = 3; // Key rotation retry success
                    GlobalStatus.error_code = 0;
                }
                else if (nextAction == "SOFTWARE_UPDATE")
                {
                    // Software update follows the same pattern: -11/-6 on a first-try failure and
                    // -12/-7 on a retry failure, with app_Status 4 or 5 on success. The action it
                    // returns drives the next loop pass.
                    retVal = DoSoftwareUpdate(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -11;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        return -6;
                    }
                    GlobalStatus.app_Status = 4; // software update success
                    GlobalStatus.error_code = 0;
                }
                else if (nextAction == "SOFTWARE_UPDATE_RETRY")
                {
                    Thread.Sleep(5000);
                    retVal = DoSoftwareUpdate(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -12;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        return -7;
                    }
                    GlobalStatus.app_Status = 5; // software update retry success
                    GlobalStatus.error_code = 0;
                }
                else if (nextAction == "UIDAI_CERT_UPDATE")
                {
                    // The certificate update pair mirrors the key rotation pair: -13/-8 on a
                    // first-try failure, -14/-9 on a retry failure, and app_Status 6 or 7 on
                    // success.
                    retVal = DoUIDAICertUpdate(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -13;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        return -8;
                    }
                    GlobalStatus.app_Status = 6; // uidai cert update success
                    GlobalStatus.error_code = 0;
                }
                else if (nextAction == "UIDAI_CERT_UPDATE_RETRY")
                {
                    Thread.Sleep(5000);
                    retVal = DoUIDAICertUpdate(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -14;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        return -9;
                    }
                    GlobalStatus.app_Status = 7; // uidai cert update success
                    GlobalStatus.error_code = 0;
                }
                else if (nextAction == "DO_SOFTWARE_UPDATE")
                {
                    // DO_SOFTWARE_UPDATE shows the reinstall notice and stops the RD service. Its
                    // return value -10 is the one that DoWork and the device-arrival handler treat
                    // as final: DoWork ends its thread, and the handler stops retrying.
                    GlobalStatus.error_code = -15;
                    GlobalStatus.app_Status = 0;
                    InstructUserForDoSWUpdate();
                    GlobalRdStatus.ProcessMCStatus = false;
                    nextAction = string.Empty;
                    return -10;
                }
                else if (nextAction == "DEVICE_NOT_REGISTERED")
                {
                    // An unregistered device gets a notice. The device is then detached, and the
                    // run waits 15000 ms before returning -11 with nextAction cleared.
                    GlobalStatus.error_code = -16;
                    GlobalStatus.app_Status = 0;
                    NotifyUserDeviceNotRegd();
                    DetachDeviceAndTryAgain(15000);
                    GlobalRdStatus.ProcessMCStatus = false;
                    nextAction = string.Empty;
                    return -11;
                }
                else if (nextAction == "NO_ACTION_NECESSARY")
                {
                    // Even when no action is needed, a forced certificate update runs first. On
                    // failure nextAction is set back to NO_ACTION_NECESSARY, so the next call
                    // skips Init (retVal starts at 0) and comes straight back to this branch.
                    retVal = DoUIDAICertForceUpdate(out nextAction);
                    if (retVal != 0)
                    {
                        GlobalStatus.error_code = -17;
                        GlobalStatus.app_Status = 0;
                        GlobalRdStatus.ProcessMCStatus = false;
                        nextAction = "NO_ACTION_NECESSARY";
                        return -12;
                    }
                    // Both paths are relative, so they resolve against the current directory,
                    // which Main sets to the startup folder. Readiness requires both the
                    // access-time file and the encrypted private key. If either is missing, the
                    // loop goes back to KEY_ROTATION instead of returning.
                    if (File.Exists("last_acces_time_file") && File.Exists(Path.Combine("keystore", "enc_private_key")))
                    {
                        GlobalStatus.app_Status = 8; // RDS Ready
                        GlobalStatus.error_code = 0;

                        // The success notice appears on every ready run, including the daily rerun
                        // that DoWork schedules after a 0 result.
                        NotifyUserForRDSSuccess();
                        GlobalRdStatus.ProcessMCStatus = false;
                        nextAction = string.Empty;
                        return 0; // RDS Ready
                    }
                    else
                    {
                        // Need to run key rotation again.
                        nextAction = "KEY_ROTATION";
                    }
                }
                else
                {
                    // Any action string not listed above, including an empty one after a
                    // successful Init, ends the run with app_Status 9 and returns -12. That is the
                    // same value a forced-update failure returns, so callers cannot tell the two
                    // apart by the return value.
                    GlobalStatus.app_Status = 9; // Next action is null
                    GlobalStatus.error_code = 0;

                    GlobalRdStatus.ProcessMCStatus = false;
                    log.Info("Next action is null");
                    nextAction = string.Empty;
                    return -12;
                }
            }
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="timeoutMilliseconds">The timeout milliseconds.</param>
        public static void StopService(string serviceName, int timeoutMilliseconds)
        {
            // Stops a Windows service and waits up to the given timeout for the Stopped state.
            // Every exception is swallowed, so a missing service, insufficient rights or a timeout
            // all return silently with no log entry.
            ServiceController service = new ServiceController(serviceName);
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Processes the attach.
        /// </summary>
        /// <returns>The status</returns>
        public static int ProcessAttach()
        {
            // -5 is returned when the native attach call throws; otherwise the native result
            // passes through unchanged. The arrival handler treats -1 as retryable and -10 as the
            // cue to run ProcessMC.
            int attachStatus = -5;
            try
            {
                attachStatus = Helper.attach_device(); //attach_device
                log.Info("Return from attach_device : " + attachStatus);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }

            return attachStatus;
        }

        /// <summary>
        /// Processes the detach.
        /// </summary>
        /// <returns>The status</returns>
        public static int ProcessDetach()
        {
            // -10 is returned when the native detach call throws; otherwise the native result
            // passes through. The callers shown here do not branch on this value; it is only
            // logged.
            int detachStatus = -10;
            try
            {
                detachStatus = Helper.detach_device(); //detach_device
                log.Info("Return from detach_device : " + detachStatus);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }

            return detachStatus;
        }

        /// <summary>
        /// Runs the native key rotation, passing a 100-byte status buffer and a second 100-byte
        /// buffer, both freed in finally. Returns the native result, or -10 if the call threw, and
        /// hands back the status text as the next action for ProcessMC (empty on exception).
        /// </summary>
        public static int DoKeyRotation(out string action)
        {
            string keyRotationStatus = string.Empty;
            int retVal = -10;
            string pubkeyPath = string.Empty;

            IntPtr statusPtr = Marshal.AllocHGlobal(100);
            IntPtr pubkeyPathPtr = Marshal.AllocHGlobal(100);
            try
            {
                retVal = Helper.Key_Rotation(statusPtr, pubkeyPathPtr);
                // The status is read even when the native result is nonzero, so a failed rotation
                // can still name the action ProcessMC resumes from on its next call.
                keyRotationStatus = Marshal.PtrToStringAnsi(statusPtr);
                log.Info("Next action Return from Key_Rotation : " + keyRotationStatus);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(statusPtr);
                Marshal.FreeHGlobal(pubkeyPathPtr);
            }

            action = keyRotationStatus;
            return retVal;
        }

        /// <summary>
        /// Same pattern for software update: returns the native result, or -10 if the call throws.
        /// The status text read from the buffer becomes the next action for ProcessMC.
        /// </summary>
        public static int DoSoftwareUpdate(out string action)
        {
            IntPtr actionStatusPtr = Marshal.AllocHGlobal(100);
            string softwareUpdateStatus = string.Empty;
            int retVal = -10;

            try
            {
                retVal = Helper.Software_Update(actionStatusPtr);
                softwareUpdateStatus = Marshal.PtrToStringAnsi(actionStatusPtr);
                log.Info("Next action Return from Software_Update : " + softwareUpdateStatus);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(actionStatusPtr);
            }

            action = softwareUpdateStatus;
            return retVal;
        }

        /// <summary>
        /// Wraps the native certificate update with the same buffer handling: -10 and an empty
        /// action on exception, otherwise the native result and its status text.
        /// </summary>
        public static int DoUIDAICertUpdate(out string action)
        {
            IntPtr statusPtr = Marshal.AllocHGlobal(100);

            string uidaiUpdateStatus = string.Empty;
            int retVal = -10;
            try
            {
                retVal = Helper.uidai_cert_update(statusPtr);
                uidaiUpdateStatus = Marshal.PtrToStringAnsi(statusPtr);
                log.Info("Next action Return from uidai_cert_update : " + uidaiUpdateStatus);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(statusPtr);
            }

            action = uidaiUpdateStatus;
            return retVal;
        }

        /// <summary>
        /// Forced certificate update used by the NO_ACTION_NECESSARY branch; -10 on exception.
        /// ProcessMC does not dispatch on the action this returns, because after the call it sets
        /// nextAction itself.
        /// </summary>
        public static int DoUIDAICertForceUpdate(out string action)
        {
            IntPtr statusPtr = Marshal.AllocHGlobal(100);
            string uidaiUpdateStatus = string.Empty;
            int retVal = -10;
            try
            {
                retVal = Helper.uidai_cert_force_update(statusPtr);
                uidaiUpdateStatus = Marshal.PtrToStringAnsi(statusPtr);
                log.Info("Next action Return from uidai_cert_force_update : " + uidaiUpdateStatus);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(statusPtr);
            }

            action = uidaiUpdateStatus;
            return retVal;
        }

        /// <summary>
        /// Instructs the user for do sw update.
        /// </summary>
        public static void InstructUserForDoSWUpdate()
        {
            try
            {
                // The installer path is built from the application base directory, so it does not
                // depend on the current directory.
                string path = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DownloadSW"), "Installer.zip");

                // Each notice creates its own NotifyIcon. The BalloonTipClosed handler below hides
                // and disposes it once the balloon closes, so icons from repeated notices do not
                // pile up in the tray.
                NotifyIcon trayIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information
                };

                // The first argument is the balloon timeout in milliseconds, here 30000; the
                // message includes the full installer path built above.
                trayIcon.ShowBalloonTip(
                30000,
                  "Software Update",
                  "Please uninstall the RD Service software (VELLENO.WIN.003) and install it from the following path " + path,
                     ToolTipIcon.Info);

                trayIcon.BalloonTipClosed += (sender, e) =>
                {
                    var thisIcon = (NotifyIcon)sender;
                    thisIcon.Visible = false;
                    thisIcon.Dispose();
                };

                // After the notice, stopping the RD service is attempted with a 10000 ms wait.
                // StopService swallows its own failures, and anything else thrown in this method
                // is logged.
                StopService("Ixveren Aratek A600 RD Service", 10000);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Instructs the user to update time.
        /// </summary>
        public static void InstructUserToUpdateTime()
        {
            try
            {
                NotifyIcon trayIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information
                };

                // This notice only informs the user. ProcessMC follows it with a detach and a
                // one-minute wait before returning -3.
                trayIcon.ShowBalloonTip(
               60000,
                 "System Time Update",
                 "Please update the system time and wait for few minutes...",
                    ToolTipIcon.Info);

                trayIcon.BalloonTipClosed += (sender, e) =>
                {
                    var thisIcon = (NotifyIcon)sender;
                    thisIcon.Visible = false;
                    thisIcon.Dispose();
                };
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Notifies the user for RDS success.
        /// </summary>
        public static void NotifyUserForRDSSuccess()
        {
            try
            {
                NotifyIcon trayIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information
                };

                // Shown only when ProcessMC reaches the ready state; the close handler disposes
                // the icon as in the other notices.
                trayIcon.ShowBalloonTip(
               60000,
               "Ixveren Common Rd Service",
                 "Service started successfully.",
                    ToolTipIcon.Info);

                trayIcon.BalloonTipClosed += (sender, e) =>
                {
                    var thisIcon = (NotifyIcon)sender;
                    thisIcon.Visible = false;
                    thisIcon.Dispose();
                };
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Notifies the user for os not supported.
        /// </summary>
        public static void NotifyUserForOSNotSupported()
        {
            try
            {
                NotifyIcon trayIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information
                };

                // Main shows this notice and then returns at once, before the message loop starts.
                trayIcon.ShowBalloonTip(
               60000,
                 "Ixveren Common Rd Service",
                 "The Service is supported on Windows 10 and above. The Service does not support the installed Windows version.",
                    ToolTipIcon.Info);

                trayIcon.BalloonTipClosed += (sender, e) =>
                {
                    var thisIcon = (NotifyIcon)sender;
                    thisIcon.Visible = false;
                    thisIcon.Dispose();
                };
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Detachs the device and try again.
        /// </summary>
        /// <param name="waitTime">The wait time.</param>
        public static void DetachDeviceAndTryAgain(int waitTime)
        {
            // The detach result is ignored and the wait always follows, so the caller blocks for
            // waitTime milliseconds: 60000 or 15000 for the two ProcessMC cases.
            ProcessDetach();

            waittime.wait(waitTime);
        }

        /// <summary>
        /// Notifies the user device not regd.
        /// </summary>
        public static void NotifyUserDeviceNotRegd()
        {
            try
            {
                NotifyIcon trayIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information
                };

                // The not-registered notice uses a 30000 ms timeout; ProcessMC follows it with a
                // detach and a 15000 ms wait.
                trayIcon.ShowBalloonTip(
               30000,
               "Ixveren Common Rd Service",
                 "Devcie is not registered. Please Contact Ixveren Support Team.",
                    ToolTipIcon.Info);

                trayIcon.BalloonTipClosed += (sender, e) =>
                {
                    var thisIcon = (NotifyIcon)sender;
                    thisIcon.Visible = false;
                    thisIcon.Dispose();
                };
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Checks time zone if India return true else false.
        /// </summary>
        /// <returns>Returns true if India else false</returns>
        public static bool CheckTimeZone()
        {
            // Tests the daylight-time name of the local zone with a case-sensitive substring
            // check, so any zone whose daylight name contains India passes. Otherwise the user is
            // notified and false is returned.
            var offSetName = TimeZone.CurrentTimeZone.DaylightName;
            if (!offSetName.Contains("India"))
            {
                NotifyUserForTimeZone();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Notifies the user for time zone error.
        /// </summary>
        public static void NotifyUserForTimeZone()
        {
            try
            {
                NotifyIcon trayIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information
                };

                // This notice uses the Error icon; the other notices use Info.
                trayIcon.ShowBalloonTip(
               60000,
               "Ixveren Common Rd Service",
                 "Time Zone is not correct, change the Time Zone to IST",
                    ToolTipIcon.Error);

                trayIcon.BalloonTipClosed += (sender, e) =>
                {
                    var thisIcon = (NotifyIcon)sender;
                    thisIcon.Visible = false;
                    thisIcon.Dispose();
                };
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Imports the certificate into the trusted root store.
        /// </summary>
        public static void ImportCert()
        {
            try
            {
                // Reads cert\cert.crt under the base directory and adds it to the LocalMachine
                // Root store. Opening that store for writing needs administrative rights. Any
                // failure, including a missing file, is only logged.
                string certPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cert"), "cert.crt");
                X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                store.Add(new X509Certificate2(X509Certificate.CreateFromCertFile(certPath)));
                store.Close();
                log.Info("Certificate import is successful");
            }
            catch (System.Exception ex)
            {
                log.Error("Certificate import failed. Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Gets the serial port of the paired bluetooth device.
        /// </summary>
        /// <returns>The port name and device address separated by '|', or empty</returns>
        public static string GetPortForiSignDevice()
        {
            string portName = string.Empty;
            // Looks for a Bluetooth serial port. WMI lists every serial port, and only those whose
            // PNPDeviceID contains BTHENUM are considered.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SerialPort");
            var ports = searcher.Get().Cast<ManagementObject>().Select(port => new
            {
                Name = port["Name"],
                DeviceID = port["DeviceID"],
                PNPDeviceID = port["PNPDeviceID"]
            });

            foreach (var portInfo in ports)
            {
                string pnpDeviceId = portInfo.PNPDeviceID.ToString();
                if (pnpDeviceId.Contains("BTHENUM"))
                {
                    // The device address is taken from the fifth '&'-separated field of the
                    // PNPDeviceID, up to that field's first '_'. It must be exactly 12 characters
                    // and not all zeros for the port to be tried.
                    string address = pnpDeviceId.Split('&')[4].Split('_')[0];
                    if (address.Length == 12 && address != "000000000000")
                    {
                        portName = portInfo.DeviceID.ToString();
                        // A port with an empty DeviceID ends the search and returns the empty
                        // string.
                        if (string.IsNullOrEmpty(portName))
                        {
                            break;
                        }

                        // The port is opened with 19200 baud, 8 data bits, no parity, one stop bit
                        // and no handshake, then closed at once. Success means the port can be
                        // opened, and the result is "port|address".
                        _port = new SerialPort(portName);
                        _port.BaudRate = 19200;
                        _port.Parity = Parity.None;
                        _port.DataBits = 8;
                        _port.StopBits = StopBits.One;
                        _port.Handshake = Handshake.None;
                        try
                        {
                            _port.Open();
                            _port.Close();
                            portName = portName + "|" + address;
                            break;
                        }
                        catch (Exception)
                        {
                            // The search stops at the first candidate that passes the address
                            // check, whether or not the open test succeeds. A failed open returns
                            // an empty string rather than trying further ports.
                            portName = string.Empty;
                            break;
                        }
                    }
                }
            }

            // Returns an empty string when no Bluetooth port qualifies.
            return portName;
        }

        private static void Main(string[] args)
        {
            // Refuses to run below Windows 10. GetOSVersion never returns null in the shown code;
            // on failure it returns version 0.0, which the Major test rejects.
            Version version = GetOSVersion();
            if (version == null || version.Major < 10)
            {
                NotifyUserForOSNotSupported();
                return;
            }

            // A second instance finds the named mutex already present and exits before touching
            // the device or the DLL checks.
            if (IsAlreadyRunning())
            {
                Console.Write("Already running");
                Application.Exit();
                return;
            }

            // Makes relative paths, such as the keystore and access-time files checked in
            // ProcessMC, resolve against the executable's folder however the process was launched.
            Environment.CurrentDirectory = Application.StartupPath;

            log.Debug("Inside OnStart method");

            // Signature checks on the libraries listed in VerifyDll must all pass before any
            // device work starts; a single failure ends the process.
            if (!VerifyDll())
            {
                log.Error("DLL sign check failed.");
                Application.Exit();
                return;
            }

            // deviceType "0" means no device has been identified yet. DoWork's detection loop
            // replaces it with the matching hashtable key, and the table must be filled before
            // that loop runs.
            deviceType = "0";
            FillHashTableWithVIDPID();
            log.Info("Before Background work creation");
            new BackgroundWork();
            log.Info("After Background work creation");
            // Device work runs on its own thread so that the main thread can run the Windows Forms
            // message loop. Application.Run blocks until the application exits, which keeps the
            // tray icon alive.
            Thread workerThread = new Thread(DoWork);
            workerThread.Start();
            using (var icon = new ProcessIcon())
            {
                icon.Display();
                Application.Run();
            }
        }

        /// <summary>
        /// Determines whether [is already running].
        /// </summary>
        /// <returns>true if this instance is already running; otherwise, false</returns>
        private static bool IsAlreadyRunning()
        {
            try
            {
                // OpenExisting throws when no mutex of that name exists, so the catch path is the
                // normal first-instance path. Any exception, not only the not-found case, is
                // treated as not running.
                Mutex.OpenExisting("VELLENO.WIN.002");
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message + " " + ex.StackTrace);
                // Creates the mutex and owns it from the start. Keeping it in a static field holds
                // it open for the life of the process, so later instances find it.
                mutex = new Mutex(true, "VELLENO.WIN.002");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the operating system version.
        /// </summary>
        /// <returns>The OS version</returns>
        private static Version GetOSVersion()
        {
            Version version = null;
            try
            {
                // A default 0.0 Version is assigned before the lookup, so a failure returns 0.0
                // rather than null; Main then rejects it because its Major is 0.
                version = new Version();
                var kernel32Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "kernel32.dll");

                // The product version of the system kernel32.dll supplies the Windows major, minor
                // and build numbers.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(kernel32Path);
                // Retrieve Major, Minor, and Build.  
                version = new Version(versionInfo.ProductMajorPart, versionInfo.ProductMinorPart, versionInfo.ProductBuildPart);
            }
            catch (Exception ex)
            {
                // Unable to check the OS version
            }
            return version;
        }

        /// <summary>
        /// Fills the hash table with VID and PID.
        /// </summary>
        public static void FillHashTableWithVIDPID()
        {
            // The key is the deviceType code, and the value is one or more "VID,PID" pairs joined
            // by '|'. Only the entry for code "1", with a single pair, is filled here.
            hashtable = new Hashtable();
            hashtable.Add("1", "28ED,1024");
        }

        /// <summary>
        /// Detects the biometric scanner.
        /// </summary>
        public static void detectBiometricScanner()
        {
            // Scanning stops as soon as deviceType holds a real code, so a device that is already
            // identified is never replaced here. Hashtable enumeration order is unspecified, so if
            // devices for several codes were connected, which one wins is not fixed.
            List<UsbDevice> connectedUSBDevices = GetConnectedUSBDevices();

            foreach (DictionaryEntry vidPids in hashtable)
            {
                if (!string.IsNullOrEmpty(deviceType) && deviceType != "0")
                {
                    break;
                }

                // Values containing '|' are split into pairs first. Each pair is compared by
                // exact, case-sensitive string equality with the VID and PID of every connected
                // USB device.
                if (vidPids.Value.ToString().Contains('|'))
                {
                    var vidPidsSplit = vidPids.Value.ToString().Split('|');
                    foreach (string vidPid in vidPidsSplit)
                    {
                        var vidPidArr = vidPid.Split(',');
                        foreach (var usbDevice in connectedUSBDevices)
                        {
                            if (usbDevice.VID == vidPidArr[0] && usbDevice.PID == vidPidArr[1])
                            {
                                // The first matching device sets deviceType to the table key; the
                                // checks after the inner loops then stop both remaining loops.
                                deviceType = vidPids.Key.ToString();
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(deviceType) && deviceType != "0")
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // A single-pair value is split directly on ','; index 0 is the VID and index 1
                    // the PID.
                    var vidPid = vidPids.Value.ToString().Split(',');

                    foreach (var usbDevice in connectedUSBDevices)
                    {
                        if (usbDevice.VID == vidPid[0] && usbDevice.PID == vidPid[1])
                        {
                            deviceType = vidPids.Key.ToString();
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(deviceType) && deviceType != "0")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does the work.
        /// </summary>
        public static void DoWork()
        {
            int processMcStatus = -1;
            int initStatus = -1;

            // Both flags start false. RdStatus records whether the RD server has been started, and
            // ProcessMCStatus is the in-progress flag that ProcessMC sets.
            GlobalRdStatus.RdStatus = false;

            GlobalRdStatus.ProcessMCStatus = false;

            while (true)
            {
                // Phase one polls every 5000 ms until a known device is connected, publishing
                // error_code -20 while none is found. A null deviceType is treated the same as
                // "0".
                detectBiometricScanner();

                if (deviceType == "0" || deviceType == null)
                {
                    GlobalStatus.error_code = -20;
                    waittime.wait(5000);
                    continue;
                }

                break;
            }

            // error_code is cleared once a device is found, before initialization starts
            // publishing its own codes.
            GlobalStatus.error_code = 0;


            while (true)
            {
                // Phase two repeats native initialization every 10000 ms until it returns 0. A
                // result of -10 triggers a one-time StartRDServer before the next attempt. Any
                // other nonzero result, including -5 from an exception, is published as error_code
                // -1.
                initStatus = InitializeProcess();
                if (initStatus == 0)
                {
                    break;
                }
                else if (initStatus != -10)
                {
                    GlobalStatus.error_code = -1;
                    waittime.wait(10000);
                }
                else
                {
                    if (!GlobalRdStatus.RdStatus)
                    {
                        // If the server fails to start, error_code -2 is published and both calls
                        // are retried after 10000 ms. Once it starts, RdStatus stops it from being
                        // started again, and error_code -3 marks the wait before the next
                        // initialization attempt.
                        int rdStatus = StartRDServer();
                        if (rdStatus != 0)
                        {
                            GlobalStatus.error_code = -2;
                            waittime.wait(10000);
                            continue;
                        }
                        else
                        {
                            GlobalRdStatus.RdStatus = true;
                        }
                    }

                    GlobalStatus.error_code = -3;
                    waittime.wait(10000);
                }
            }

            // Phase three: if initialization succeeded without ever returning -10, the server has
            // not been started yet. It is started here, retrying every 10000 ms with error_code -4
            // until it returns 0.
            if (!(GlobalRdStatus.RdStatus))
            {
                while (true)
                {
                    int rdStatus = StartRDServer();

                    if (rdStatus == 0)
                    {
                        break;
                    }
                    GlobalStatus.error_code = -4;
                    waittime.wait(10000);
                }
            }

            // Phase four starts the WMI plug and unplug subscriptions only after initialization
            // and the server are up, so device events are not acted on before then.
            new HardwareWatcher();
            while (true)
            {
                // Phase five: after a 0 result the next run comes after 86400000 ms, which is 24
                // hours. A -10 result (reinstall required) ends this thread after 5000 ms, and any
                // other failure retries after 5000 ms.
                processMcStatus = ProcessMC();
                Console.WriteLine("retValProcessMC  : " + processMcStatus);
                if (processMcStatus == 0)
                {
                    waittime.wait(86400000);
                }
                else
                {
                    if (processMcStatus == -10)
                    {
                        GlobalStatus.error_code = -5;
                        waittime.wait(5000);
                        return;
                    }

                    waittime.wait(5000);
                }
            }
        }

        /// <summary>
        /// Initializes the process.
        /// </summary>
        /// <returns>Int</returns>
        public static int InitializeProcess()
        {
            log.Debug("Inside InitializeProcess method");

            int retVal = -5;
            try
            {
                // Passes a fixed model string to native initialization. -5 is returned if the call
                // throws, and DoWork treats it like any failure other than -10.
                retVal = Helper.Initialize_process("Aratek_A600");
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Starts the rd server.
        /// </summary>
        /// <returns>The status</returns>
        public static int StartRDServer()
        {
            int retVal = -5;
            try
            {
                // Returns the native result, or -5 if the call throws; callers count only 0 as
                // started.
                retVal = Helper.Start_RDservice();
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the connected usb devices.
        /// </summary>
        /// <returns>The USB devices</returns>
        private static List<UsbDevice> GetConnectedUSBDevices()
        {
            ManagementObjectCollection collection;
            // WMI query for Plug and Play entities whose DeviceID starts with USB. The searcher is
            // disposed right after Get; the returned collection is enumerated afterwards and then
            // disposed.
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity where DeviceID Like \"USB%\""))
                collection = searcher.Get();

            var devices = new List<UsbDevice>();
            foreach (var device in collection)
            {
                // Each UsbDevice is built from the DeviceID and Description strings;
                // detectBiometricScanner compares its VID and PID properties against the table.
                devices.Add(new UsbDevice(
                    (string)device.GetPropertyValue("DeviceID"),
                    (string)device.GetPropertyValue("Description")));
            }

            collection.Dispose();
            return devices;
        }

        /// <summary>
        /// Validates the assembly.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <returns>true if the signing certificate is the expected one; otherwise, false</returns>
        public static bool ValidateAssembly(string assemblyName)
        {
            bool result = false;

            try
            {
                // Step one: WinTrust.VerifyFile must return 0 for the file's signature, otherwise
                // the check fails at once without reading the certificate.
                if (WinTrust.VerifyFile(assemblyName) != 0)
                {
                    log.Error("Dll/Exe sign check failed.");
                    return false;
                }

                // Step two extracts the signer certificate and builds its chain with online
                // revocation checking for every certificate in the chain, with a one-minute
                // retrieval timeout. With NoFlag nothing is ignored, so an unreachable revocation
                // server or an untrusted root makes Build return false.
                X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(assemblyName));

                X509Chain chain = new X509Chain();
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;

                if (!chain.Build(cert))
                {
                    log.Error("Dll/Exe sign check failed.");
                    return false;
                }

                string comodo = "comodo";
                string ixveren = "ixveren";

                // Step three runs case-insensitive name checks. The issuer must contain one of two
                // fixed certificate-authority fragments, and the subject must contain a fixed
                // publisher fragment. Either issuer pairing sets true; if neither matches, the
                // result stays false even though the chain was valid.
                if ((cert.IssuerName.Name.ToString().ToLower().Contains(comodo)) && (cert.SubjectName.Name.ToString().ToLower().Contains(ixveren)))
                {
                    result = true;
                }

                if ((cert.IssuerName.Name.ToString().ToLower().Contains("sectigo")) && (cert.SubjectName.Name.ToString().ToLower().Contains(ixveren)))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Every exception makes the method return false. This particular message is logged
                // as a plain signature failure; any other message is logged as is.
                if (ex.Message.Contains("Cannot find the requested object."))
                {
                    log.Error("Dll/Exe sign check failed.");
                }
                else
                {
                    log.Error(ex.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Verifies the dll.
        /// </summary>
        /// <returns>Bool status</returns>
        public static bool VerifyAllDll()
        {
            // Checks the libraries for every device family: the common set first, then log4net
            // from the base directory, then each family's libraries from RefDll, stopping at the
            // first failure.
            var RDMSRefDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RefDll");

            bool result = VerifyCommonDll();

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_FS88.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ftrScanAPI.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_Mantra.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MFS100Dll.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_3M.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MMMCogentCSD200CPP.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "COGT_BIOSDK_7_10_DLL.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ClydeMosaic.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "CG4EssentialsApi.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_Morpho.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ImageCompress.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MORPHO_SDK.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MORPHO_SDK_IMAGE.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MorphoDLL.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MSO_Sprs232.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MSO_SpUsb.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MSO100.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "MsoPropertyPage.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_TCS1S.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "tfm.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "TCS1S_Grab.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_UareU.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "U_are_u_API.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "dpfj.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "dpfpdd.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_iSign.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "opj_Compress.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "iSign.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "BT_Hmac.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libopenjp2.dll"));

            if (!result)
            {
                return false;
            }

            // Reached only when every check above passed.
            log.Info("Dll sign check completed successfully.");
            return true;
        }

        /// <summary>
        /// Checks the common set, then only the libraries for the current deviceType code. Code "7"
        /// logs success with no extra checks, and any code not listed, including "0", returns true
        /// after the common set alone.
        /// </summary>
        public static bool VerifyDllForDeviceType()
        {
            var RDMSRefDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RefDll");

            bool result = VerifyCommonDll();

            if (!result)
            {
                return false;
            }

            // Each branch checks its family's libraries in order and returns false at the first
            // failure, before its success message is logged.
            if (deviceType == "1")
            {
                result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_FS88.dll"));
                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "ftrScanAPI.dll"));

                if (!result)
                {
                    return false;
                }

                log.Info("FS88 sign dll check completed successfully.");
            }
            else if (deviceType == "2")
            {
                result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_Mantra.dll"));
                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MFS100Dll.dll"));
                if (!result)
                {
                    return false;
                }

                log.Info("Mantra sign dll check completed successfully.");
            }
            else if (deviceType == "3")
            {
                result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_3M.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MMMCogentCSD200CPP.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "COGT_BIOSDK_7_10_DLL.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "ClydeMosaic.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "CG4EssentialsApi.dll"));

                if (!result)
                {
                    return false;
                }

                log.Info("3M sign dll check completed successfully.");
            }
            else if (deviceType == "4")
            {
                result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_Morpho.dll"));
                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "ImageCompress.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MORPHO_SDK.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MORPHO_SDK_IMAGE.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MorphoDLL.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MSO_Sprs232.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MSO_SpUsb.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MSO100.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "MsoPropertyPage.dll"));

                if (!result)
                {
                    return false;
                }
                log.Info("Morpho sign dll check completed successfully.");
            }
            else if (deviceType == "5")
            {
                result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_TCS1S.dll"));
                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "tfm.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "TCS1S_Grab.dll"));

                if (!result)
                {
                    return false;
                }
                log.Info("TCS1S sign dll check completed successfully.");
            }
            else if (deviceType == "6")
            {
                result = ValidateAssembly(Path.Combine(RDMSRefDir, "RDMC_UareU.dll"));
                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "U_are_u_API.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "dpfj.dll"));

                if (!result)
                {
                    return false;
                }

                result = ValidateAssembly(Path.Combine(RDMSRefDir, "dpfpdd.dll"));

                if (!result)
                {
                    return false;
                }
                log.Info("UareU sign dll check completed successfully.");
            }
            else if (deviceType == "7")
            {
                log.Info("SecuGen sign dll check completed successfully.");
            }

            return true;
        }

        /// <summary>
        /// Shared native libraries in RefDll, checked in order and stopping at the first failure.
        /// The method returns true only if all of them pass.
        /// </summary>
        public static bool VerifyCommonDll()
        {
            var RDMSRefDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RefDll");

            bool result = ValidateAssembly(Path.Combine(RDMSRefDir, "iengine_ansi_iso.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ini_parser.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libcrypto-1_1.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libcurl.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libeay32.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libiconv.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libssl-1_1.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libxml2.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "pthreadVSE2.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ResolutionImprove.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ssleay32.dll"));

            if (!result)
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// The check Main runs at startup: a fixed list of RefDll libraries, including log4net.dll
        /// from RefDll rather than the base directory. It stops at the first failure and logs
        /// success only when all pass.
        /// </summary>
        public static bool VerifyDll()
        {
            var RDMSRefDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RefDll");
            bool result = ValidateAssembly(Path.Combine(RDMSRefDir, "ini_parser.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libcurl.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libeay32.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libiconv.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libxml2.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "libopenjp2.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "opj_Compress.dll"));

            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "log4net.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "System.Net.Http.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "openjp2.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "pthreadVSE2.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "AraNFIQ.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "AraTrustFinger.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "AraWSQ.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ssleay32.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "BT_Hmac.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "zlog.dll"));
            if (!result)
            {
                return false;
            }

            result = ValidateAssembly(Path.Combine(RDMSRefDir, "ImgFormatConvert.dll"));
            if (!result)
            {
                return false;
            }

            log.Info("Aratek A600 dll sign check completed successfully.");
            return true;
        }

        /// <summary>
        /// Writes device identity and management endpoint settings to config.ini in the base
        /// directory. Each value starts from a built-in default and is replaced by the appSettings
        /// key of the same name when present. The ?? operator keeps the default for a missing key,
        /// and a separate try per key means one failing read does not stop the others.
        /// </summary>
        public static void UpdateConfigBasedOnDevice()
        {
            var environment = "P";

            var mgmt_init_path_stating = @"http://203.0.113.10:8092/iDMS/rest/register/";
            var mgmt_key_rotation_path_stating = @"http://203.0.113.10:8092/iDMS/rest/keyRotation/";
            var mgmt_update_path_stating = @"http://203.0.113.10:8092/iDMS/rest/softUpdate/";
            var mgmt_uidai_cert_update_path_stating = @"http://203.0.113.10:8092/iDMS/rest/uidaiUpdate";
            var mgmt_uidai_cert_update_status_path_stating = @"http://203.0.113.10:8092/iDMS/rest/updateStatus";

            var mgmt_init_path = @"https://www.devicemanagement.example/iDMS/rest/register/";
            var mgmt_key_rotation_path = @"https://www.devicemanagement.example/iDMS/rest/keyRotation/";
            var mgmt_update_path = @"https://www.devicemanagement.example/iDMS/rest/softUpdate/";
            var mgmt_uidai_cert_update_path = @"https://www.devicemanagement.example/iDMS/rest/uidaiUpdate";
            var mgmt_uidai_cert_update_status_path = @"https://www.devicemanagement.example/iDMS/rest/updateStatus";

            // Passed to config.ini as text; it is not parsed or range-checked here.
            var dev_pub_key_validity = "40320";

            try
            {
                environment = ConfigurationManager.AppSettings["ENVIRONMENT"] ?? environment;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                dev_pub_key_validity = ConfigurationManager.AppSettings["dev_pub_key_validity"] ?? dev_pub_key_validity;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_init_path_stating = ConfigurationManager.AppSettings["mgmt_init_path_stating"] ?? mgmt_init_path_stating;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_key_rotation_path_stating = ConfigurationManager.AppSettings["mgmt_key_rotation_path_stating"] ?? mgmt_key_rotation_path_stating;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_update_path_stating = ConfigurationManager.AppSettings["mgmt_update_path_stating"] ?? mgmt_update_path_stating;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_uidai_cert_update_path_stating = ConfigurationManager.AppSettings["mgmt_uidai_cert_update_path_stating"] ?? mgmt_uidai_cert_update_path_stating;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_uidai_cert_update_status_path_stating = ConfigurationManager.AppSettings["mgmt_uidai_cert_update_status_path_stating"] ?? mgmt_uidai_cert_update_status_path_stating;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_init_path = ConfigurationManager.AppSettings["mgmt_init_path"] ?? mgmt_init_path;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_key_rotation_path = ConfigurationManager.AppSettings["mgmt_key_rotation_path"] ?? mgmt_key_rotation_path;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_update_path = ConfigurationManager.AppSettings["mgmt_update_path"] ?? mgmt_update_path;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_uidai_cert_update_path = ConfigurationManager.AppSettings["mgmt_uidai_cert_update_path"] ?? mgmt_uidai_cert_update_path;
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                mgmt_uidai_cert_update_status_path = ConfigurationManager.AppSettings["mgmt_uidai_cert_update_status_path"] ?? mgmt_uidai_cert_update_status_path;
            }
            catch (System.Exception ex)
            {
            }

            IniFileHelper iniFileHelper = new IniFileHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini"));
            // Codes "1" to "6" each write their mi, make and model values to the config section.
            // For any other code, including "7" and "0", this method does not write those three
            // keys.
            switch (deviceType)
            {
                case "1":
                    iniFileHelper.Write("config", "mi", "VELLENO.VELLENO.FS88.W");
                    iniFileHelper.Write("config", "make", "FUTRONIC");
                    iniFileHelper.Write("config", "model", "VELLENO.VELLENO.FS88.W");
                    break;
                case "2":
                    iniFileHelper.Write("config", "mi", "VELLENO.VELLENO.MF100.W");
                    iniFileHelper.Write("config", "make", "MANTRA");
                    iniFileHelper.Write("config", "model", "VELLENO.VELLENO.MF100.W");
                    break;
                case "3":
                    iniFileHelper.Write("config", "mi", "VELLENO.VELLENO.CSD2.W");
                    iniFileHelper.Write("config", "make", "GEMALTO");
                    iniFileHelper.Write("config", "model", "VELLENO.VELLENO.CSD2.W");
                    break;
                case "4":
                    iniFileHelper.Write("config", "mi", "VELLENO.VELLENO.1300E.W");
                    iniFileHelper.Write("config", "make", "MORPHO");
                    iniFileHelper.Write("config", "model", "VELLENO.VELLENO.1300E.W");
                    break;
                case "5":
                    iniFileHelper.Write("config", "mi", "VELLENO.AQT.TCS1S.W");
                    iniFileHelper.Write("config", "make", "TCS1S");
                    iniFileHelper.Write("config", "model", "VELLENO.AQT.TCS1S.W");
                    break;
                case "6":
                    iniFileHelper.Write("config", "mi", "VELLENO.AQT.4500.W");
                    iniFileHelper.Write("config", "make", "UAREU");
                    iniFileHelper.Write("config", "model", "VELLENO.AQT.4500.W");
                    break;
            }

            // ENVIRONMENT "S" selects the five *_stating endpoints. Any other value, including the
            // default "P", selects the other set; the comparison is case-sensitive.
            if (environment == "S")
            {
                iniFileHelper.Write("config", "mgmt_init_path", mgmt_init_path_stating);
                iniFileHelper.Write("config", "mgmt_key_rotation_path", mgmt_key_rotation_path_stating);
                iniFileHelper.Write("config", "mgmt_update_path", mgmt_update_path_stating);
                iniFileHelper.Write("config", "mgmt_uidai_cert_update_path", mgmt_uidai_cert_update_path_stating);
                iniFileHelper.Write("config", "mgmt_uidai_cert_update_status_path", mgmt_uidai_cert_update_status_path_stating);
            }
            else
            {
                iniFileHelper.Write("config", "mgmt_init_path", mgmt_init_path);
                iniFileHelper.Write("config", "mgmt_key_rotation_path", mgmt_key_rotation_path);
                iniFileHelper.Write("config", "mgmt_update_path", mgmt_update_path);
                iniFileHelper.Write("config", "mgmt_uidai_cert_update_path", mgmt_uidai_cert_update_path);
                iniFileHelper.Write("config", "mgmt_uidai_cert_update_status_path", mgmt_uidai_cert_update_status_path);
            }

            // Written regardless of device code or environment.
            iniFileHelper.Write("config", "dev_pub_key_validity", dev_pub_key_validity);
        }

        /// <summary>
        /// HardwareWatcher Class
        /// It is event watcher class of 
        /// Win32_PnPEntity for
        /// Device Arrived and Removed
        /// </summary>
        public class HardwareWatcher : IDisposable
        {
            /// <summary>
            /// The device arrived watcher
            /// </summary>
            public ManagementEventWatcher DeviceArrivedWatcher;
            /// <summary>
            /// The device removed watcher
            /// </summary>
            public ManagementEventWatcher DeviceRemovedWatcher;

            /// <summary>
            /// Initializes a new instance of the <see cref="HardwareWatcher"/> class.
            /// </summary>
            public HardwareWatcher()
            {
                // Two WMI subscriptions poll every 2 seconds (WITHIN 2) for Plug and Play entities
                // being created or deleted. Handlers are attached before Start so that no event
                // arrives without one. The handlers run on threads other than the worker thread
                // and share its static state.
                DeviceArrivedWatcher = new ManagementEventWatcher();
                DeviceArrivedWatcher.EventArrived += new EventArrivedEventHandler(DeviceArrivedWatcher_EventArrived);
                DeviceArrivedWatcher.Query = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'");
                DeviceArrivedWatcher.Start();

                DeviceRemovedWatcher = new ManagementEventWatcher();
                DeviceRemovedWatcher.EventArrived += new EventArrivedEventHandler(DeviceRemovedWatcher_EventArrived);
                DeviceRemovedWatcher.Query = new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'");
                DeviceRemovedWatcher.Start();
            }

            /// <summary>
            /// Devices removed watcher event arrived.
            /// </summary>
            /// <param name="sender">The sender</param>
            /// <param name="e">The e</param>
            private void DeviceRemovedWatcher_EventArrived(object sender, EventArrivedEventArgs e)
            {
                try
                {
                    // TargetInstance is the entity that was removed. Entries with no
                    // TargetInstance or no HardwareID cannot be matched and are ignored.
                    var target = (ManagementBaseObject)e.NewEvent["TargetInstance"];

                    if (target == null)
                    {
                        return;
                    }

                    if (target["HardwareID"] == null)
                    {
                        return;
                    }

                    // All hardware IDs are joined, split on backslash, '|', '&' and '_', and the
                    // token after the first VID and the first PID is taken. For example,
                    // USB\VID_1234&PID_ABCD&REV_0100 gives the tokens USB, VID, 1234, PID, ABCD,
                    // REV, 0100, so vid is 1234 and pid is ABCD.
                    string hardwareId = string.Join("|", (string[])target["HardwareID"]);

                    var hardwareIdSplit = hardwareId.Split(new[] { "\\", "|", "&", "_" }, StringSplitOptions.None);

                    int idx_vid = Array.IndexOf(hardwareIdSplit, "VID");
                    int idx_pid = Array.IndexOf(hardwareIdSplit, "PID");
                    string pid = "";
                    string vid = "";
                    if (idx_vid > -1)
                    {
                        vid = hardwareIdSplit[idx_vid + 1];
                    }
                    if (idx_pid > -1)
                    {
                        pid = hardwareIdSplit[idx_pid + 1];
                    }

                    // The removed device is compared with every pair stored for the current
                    // deviceType, and a match detaches it. Any exception in this handler is caught
                    // and logged, so a bad event cannot stop the watcher.
                    var vidAndPid = (string)hashtable[deviceType];
                    var vidAndPidSplit = vidAndPid.Split('|');
                    for (int i = 0; i < vidAndPidSplit.Length; i++)
                    {
                        string[] vidAndPidArray = null;
                        if (vidAndPid != null)
                        {
                            vidAndPidArray = vidAndPidSplit[i].Split(',');
                            if (vidAndPidArray[0] == vid && vidAndPidArray[1] == pid)
                            {
                                ProcessDetach();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message + " " + ex.StackTrace);
                }
            }

            /// <summary>
            /// Devices arrived watcher event arrived.
            /// </summary>
            /// <param name="sender">The sender</param>
            /// <param name="e">The e</param>
            private void DeviceArrivedWatcher_EventArrived(object sender, EventArrivedEventArgs e)
            {
                // Same VID and PID extraction as the removal handler; an ID with no VID or PID
                // token leaves that value empty, and it then matches no stored pair.
                int processMcStatus = -1;
                try
                {
                    var target = (ManagementBaseObject)e.NewEvent["TargetInstance"];

                    if (target == null)
                    {
                        return;
                    }

                    if (target["HardwareID"] == null)
                    {
                        return;
                    }

                    string hardwareId = string.Join("|", (string[])target["HardwareID"]);

                    var hardwareIdSplit = hardwareId.Split(new[] { "\\", "|", "&", "_" }, StringSplitOptions.None);

                    int idx_vid = Array.IndexOf(hardwareIdSplit, "VID");
                    int idx_pid = Array.IndexOf(hardwareIdSplit, "PID");

                    string pid = "";
                    string vid = "";
                    if (idx_vid > -1)
                    {
                        vid = hardwareIdSplit[idx_vid + 1];
                    }
                    if (idx_pid > -1)
                    {
                        pid = hardwareIdSplit[idx_pid + 1];
                    }

                    // Description is used only as the balloon title when a device for a different
                    // known code arrives. If reading it fails, the error is logged and the title
                    // is left empty.
                    string deviceName = string.Empty;
                    try
                    {
                        deviceName = target["Description"].ToString();
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(ex.Message);
                    }
                    // Only the pairs stored for the already identified deviceType can trigger an
                    // attach. When that code has no table entry, nothing is done.
                    var vidAndPid = (string)hashtable[deviceType];
                    string[] vidAndPidArray = null;
                    if (vidAndPid != null)
                    {
                        var vidAndPidSplit = vidAndPid.Split('|');

                        foreach (var vidPid in vidAndPidSplit)
                        {
                            vidAndPidArray = vidPid.Split(',');
                            if (vidAndPidArray[0] == vid && vidAndPidArray[1] == pid)
                            {
                                int attachStatus = -5;
                                try
                                {
                                    // An attach result of -1 is retried up to five more times,
                                    // 5000 ms apart, so attaching can take about 25 seconds before
                                    // giving up. Any other result stops the retries.
                                    attachStatus = ProcessAttach();
                                    if (attachStatus == -1)
                                    {
                                        for (int i = 0; i < 5; i++)
                                        {
                                            Thread.Sleep(5000);
                                            attachStatus = ProcessAttach();
                                            if (attachStatus != -1)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    log.Error(ex.Message);
                                }

                                // An attach result of -10 starts a ProcessMC run. The handler
                                // first waits in 5000 ms steps while another run is in progress,
                                // then runs it. A result of -1 detaches the device and returns,
                                // -10 or 0 return after 5000 ms, and any other result retries
                                // after 5000 ms.
                                if (attachStatus == -10)
                                {
                                    while (true)
                                    {
                                        if (GlobalRdStatus.ProcessMCStatus)
                                        {
                                            Thread.Sleep(5000);
                                            continue;
                                        }

                                        processMcStatus = ProcessMC();
                                        if (processMcStatus == -1)
                                        {
                                            attachStatus = ProcessDetach();
                                            return;
                                        }
                                        if (processMcStatus == -10)
                                        {
                                            waittime.wait(5000);
                                            return;
                                        }
                                        else if (processMcStatus == 0)
                                        {
                                            waittime.wait(5000);
                                            return;
                                        }
                                        else
                                        {
                                            waittime.wait(5000);
                                        }
                                    }
                                }
                                // If attach still returns -1 after the retries, the device is
                                // detached.
                                if (attachStatus == -1)
                                {
                                    attachStatus = ProcessDetach();
                                }
                            }
                            else
                            {
                                // For a pair that does not match, the arriving device's "VID,PID"
                                // is looked up as a whole table value, and error_code is set to
                                // -20 for each such pair. If the device belongs to a different
                                // known code, a balloon asks for a restart, because deviceType is
                                // chosen only once, in DoWork's first phase.
                                string existingDevice = FindKey(vid + "," + pid, hashtable);
                                GlobalStatus.error_code = -20;
                                if (!string.IsNullOrEmpty(existingDevice) && deviceType != existingDevice)
                                {
                                    NotifyIcon trayIcon = new NotifyIcon
                                    {
                                        Visible = true,
                                        Icon = SystemIcons.Information
                                    };

                                    trayIcon.ShowBalloonTip(
                                   3000,
                                   deviceName,
                                     "Status : New Device attached, please restart the system...",
                                        ToolTipIcon.Info);
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(ex.Message);
                }
            }

            /// <summary>
            /// Finds the key.
            /// </summary>
            /// <param name="value">The value</param>
            /// <param name="hashTable">Hashtable</param>
            /// <returns>The key of the matching value, or an empty string</returns>
            public string FindKey(string value, Hashtable hashTable)
            {
                // Scans every entry and returns the key of the last value equal to the given text,
                // or an empty string when none matches. The comparison is against the whole stored
                // value, so an entry holding several '|'-joined pairs is never matched by a single
                // pair.
                string key = "";

                IDictionaryEnumerator enumerator = hashTable.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Value.ToString().Equals(value))
                    {
                        key = enumerator.Key.ToString();
                    }
                }
                return key;
            }

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            /// <param name="disposing">disposing</param>
            protected virtual void Dispose(bool disposing)
            {
                // Disposes both WMI watchers when called through Dispose(). The class has no
                // finalizer, so the disposing false path does nothing.
                if (disposing)
                {
                    DeviceArrivedWatcher.Dispose();
                    DeviceRemovedWatcher.Dispose();
                }
            }

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                // SuppressFinalize is part of the standard dispose pattern; it lets a subclass
                // that adds a finalizer skip it after explicit disposal.
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// HardwareEvent
            /// </summary>
            public class HardwareEvent : EventArgs
            {
                /// <summary>
                /// Gets the VID
                /// </summary>
                public string vid { get; set; }
                /// <summary>
                /// Gets the PID
                /// </summary>
                public string pid { get; set; }
                /// <summary>
                /// Gets the GUId
                /// </summary>
                public Guid guid { get; set; }
                /// <summary>
                /// Gets the InstancePath
                /// </summary>
                public string instancePath { get; set; }
            }
        }
    }
}
