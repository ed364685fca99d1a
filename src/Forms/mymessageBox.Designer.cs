namespace VELLENO.WIN._002
{
    partial class mymessageBox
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
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.labelMessage.Location = new System.Drawing.Point(12, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(360, 40);
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(12, 56);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(360, 60);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(297, 124);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 25);
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // mymessageBox
            // 
            this.AcceptButton = this.buttonOk;
            this.ClientSize = new System.Drawing.Size(384, 161);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "mymessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ixveren RD Service";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonOk;
    }
}
