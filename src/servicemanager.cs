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
            // ServiceName matching is case-sensitive here, although Windows service names
            // themselves are not.
            return ServiceController.GetServices().Any(serviceController => serviceController.ServiceName.Equals(serviceName));
        }

        /// <summary>
        /// Does nothing unless the service is fully Stopped, so a service in StartPending or
        /// another state is left as it is.
        /// </summary>
        public void StartService(string serviceName)
        {
            var sc = new ServiceController { ServiceName = serviceName };
            if (sc.Status == ServiceControllerStatus.Stopped)
            {
                try
                {
                    // Start the service if the current status is stopped.
                    sc.Start();
                    // WaitForStatus has no timeout, so it blocks the calling thread until Running
                    // is reached.
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException is also raised for an unknown service name, and
                    // here it is reported only through a message box.
                    MessageBox.Show("Exception come in start service");
                }
            }
        }

        public void StopService(string serviceName)
        {
            var sc = new ServiceController { ServiceName = serviceName };
            if (sc.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    MessageBox.Show("before sc.stop()");
                    sc.Stop();
                    // Refresh is needed because Status is cached, and without it the check below
                    // would show the state from before the stop.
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
                    // This wait is unbounded and blocks the UI thread until the service reaches
                    // Stopped.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    MessageBox.Show("After waitforstatus()");
                }
                catch (InvalidOperationException ex)
                {
                    MessageBox.Show("Exception come in stop service");
                }
            }
        }

        public bool IsServiceRunning(string serviceName)
        {
            var sc = new ServiceController { ServiceName = serviceName };
            // Reading Status throws InvalidOperationException when the service does not exist.
            if (sc.Status == ServiceControllerStatus.Running)
            {
                return true;
            }
            else
                return false;

        }
    }
}
