/*
 * Wraps ServiceController to check whether a Windows service exists or is running, and to start or
 * stop it, waiting up to 30 seconds for the target state. Start acts only on a Stopped service and
 * stop only on a Running one. Problems inside the start or stop attempt are reported through
 * message boxes rather than exceptions.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
namespace VELLENO.WIN._002
{
    class servicemanager
    {
        public bool IsServiceExists(string serviceName)
        {
            // Windows service names are not case-sensitive.
            return ServiceController.GetServices().Any(serviceController => serviceController.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase));
        }

        public void StartService(string serviceName)
        {
            using var sc = new ServiceController { ServiceName = serviceName };
            // A service that is running, starting or stopping is left alone.
            if (sc.Status == ServiceControllerStatus.Stopped)
            {
                try
                {
                    // Start the service if the current status is stopped.
                    sc.Start();
                    // The wait ends with a TimeoutException after 30 seconds.
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                catch (SystemException ex)
                {
                    // A start that fails or times out, and an unknown service name, are reported
                    // only through a message box.
                    MessageBox.Show("Exception come in start service");
                }
            }
        }

        public void StopService(string serviceName)
        {
            using var sc = new ServiceController { ServiceName = serviceName };
            // A service in any state other than Running, including pending ones, is left alone.
            if (sc.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    // Each message box blocks this thread until it is dismissed, so the stop
                    // sequence waits on the user between steps.
                    MessageBox.Show("before sc.stop()");
                    sc.Stop();
                    // ServiceController caches Status, so without Refresh the checks below would
                    // still read the state from before Stop.
                    sc.Refresh();


                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        MessageBox.Show("service is running state");
                    }
                    else if (sc.Status == ServiceControllerStatus.Stopped)
                    {
                        MessageBox.Show("service is stoped state");
                    }
                    else if (sc.Status == ServiceControllerStatus.StopPending)
                    {
                        MessageBox.Show("service is stoppending");
                    }
                    else
                    {
                        MessageBox.Show("service is in unknowwn state");
                    }

                    MessageBox.Show("After sc.stop()");
                    // The wait ends with a TimeoutException after 30 seconds.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    MessageBox.Show("After waitforstatus()");
                }
                catch (SystemException ex)
                {
                    MessageBox.Show("Exception come in stop service");
                }
            }
        }

        /// <summary>
        /// Any state other than Running, including StartPending, gives false. Reading Status for a
        /// name that does not exist throws InvalidOperationException.
        /// </summary>
        public bool IsServiceRunning(string serviceName)
        {
            using var sc = new ServiceController { ServiceName = serviceName };
            if (sc.Status == ServiceControllerStatus.Running)
            {
                return true;
            }
            else
                return false;

        }
    }
}
