/*
 * Runs one capture when the window opens and reports how it went. Shown puts up the waiting image
 * and prompt and starts captureWorker. DoWork builds and initializes an RDSManager on the worker's
 * thread and hands back test_FP_Capture's "status|detail" string. RunWorkerCompleted then picks
 * the message and image from those two parts.
 */
namespace VELLENO.WIN._002
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using VELLENO.WIN._002.Properties;

    /// <summary>
    /// Runs one capture off the UI thread and shows its result.
    /// </summary>
    public partial class Capture : Form
    {
        public Capture()
        {
            InitializeComponent();
        }

        private void Capture_Shown(object sender, EventArgs e)
        {
            pictureBoxResult.Image = Resources.process;
            labelResult.Text = "Capturing, please place your finger on the scanner...";
            // Starting from Shown rather than the constructor lets the prompt appear before the
            // capture begins.
            captureWorker.RunWorkerAsync();
        }

        private void captureWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            RDSManager rdsManager = new RDSManager();
            rdsManager.init();
            e.Result = rdsManager.test_FP_Capture();
        }

        /// <summary>
        /// "0|0" is a success, "0|code" a failure with the device's error code, "-1|reason" a
        /// failed call.
        /// </summary>
        private void captureWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The user may close the window before the capture ends, and a disposed form's
            // controls must not be touched.
            if (IsDisposed)
            {
                return;
            }

            // A worker exception is recast as "-1|message", so it falls to the last branch, which
            // shows that message.
            string[] result = e.Error == null ? ((string)e.Result).Split('|') : new[] { "-1", e.Error.Message };
            if (result[0] == "0" && result[1] == "0")
            {
                labelResult.Text = "Capture Success";
                pictureBoxResult.Image = Resources.ok;
            }
            else if (result[0] == "0")
            {
                // For example, "0|7" shows "Capture Failed, Error Code : 7".
                labelResult.Text = "Capture Failed, Error Code : " + result[1];
                pictureBoxResult.Image = Resources.Notok;
            }
            else
            {
                labelResult.Text = result[1];
                pictureBoxResult.Image = Resources.Notok;
            }
        }
    }
}
