namespace VELLENO.WIN._002
{
    partial class Capture
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBoxResult = new System.Windows.Forms.PictureBox();
            this.labelResult = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.captureWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResult)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxResult
            // 
            this.pictureBoxResult.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxResult.Name = "pictureBoxResult";
            this.pictureBoxResult.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxResult.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // labelResult
            // 
            this.labelResult.Location = new System.Drawing.Point(88, 12);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new System.Drawing.Size(284, 64);
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(297, 88);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 25);
            this.buttonOk.Text = "OK";
            // 
            // captureWorker
            // 
            this.captureWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.captureWorker_DoWork);
            this.captureWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.captureWorker_RunWorkerCompleted);
            // 
            // Capture
            // 
            this.AcceptButton = this.buttonOk;
            this.ClientSize = new System.Drawing.Size(384, 125);
            this.Controls.Add(this.pictureBoxResult);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Capture";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Capture";
            this.Shown += new System.EventHandler(this.Capture_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResult)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBoxResult;
        private System.Windows.Forms.Label labelResult;
        private System.Windows.Forms.Button buttonOk;
        private System.ComponentModel.BackgroundWorker captureWorker;
    }
}
