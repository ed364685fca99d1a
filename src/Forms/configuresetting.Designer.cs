namespace VELLENO.WIN._002
{
    partial class configuresetting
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
            this.checkBoxSsl = new System.Windows.Forms.CheckBox();
            this.labelProxyIp = new System.Windows.Forms.Label();
            this.textBoxProxyIp = new System.Windows.Forms.TextBox();
            this.labelProxyPort = new System.Windows.Forms.Label();
            this.textBoxProxyPort = new System.Windows.Forms.TextBox();
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxSsl
            // 
            this.checkBoxSsl.Location = new System.Drawing.Point(12, 12);
            this.checkBoxSsl.Name = "checkBoxSsl";
            this.checkBoxSsl.Size = new System.Drawing.Size(200, 24);
            this.checkBoxSsl.Text = "Enable SSL";
            // 
            // labelProxyIp
            // 
            this.labelProxyIp.Location = new System.Drawing.Point(12, 46);
            this.labelProxyIp.Name = "labelProxyIp";
            this.labelProxyIp.Size = new System.Drawing.Size(100, 20);
            this.labelProxyIp.Text = "Proxy IP";
            // 
            // textBoxProxyIp
            // 
            this.textBoxProxyIp.Location = new System.Drawing.Point(120, 44);
            this.textBoxProxyIp.Name = "textBoxProxyIp";
            this.textBoxProxyIp.Size = new System.Drawing.Size(150, 20);
            // 
            // labelProxyPort
            // 
            this.labelProxyPort.Location = new System.Drawing.Point(12, 76);
            this.labelProxyPort.Name = "labelProxyPort";
            this.labelProxyPort.Size = new System.Drawing.Size(100, 20);
            this.labelProxyPort.Text = "Proxy Port";
            // 
            // textBoxProxyPort
            // 
            this.textBoxProxyPort.Location = new System.Drawing.Point(120, 74);
            this.textBoxProxyPort.Name = "textBoxProxyPort";
            this.textBoxProxyPort.Size = new System.Drawing.Size(80, 20);
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(12, 106);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(340, 20);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(277, 134);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 25);
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // configuresetting
            // 
            this.AcceptButton = this.buttonSave;
            this.ClientSize = new System.Drawing.Size(364, 171);
            this.Controls.Add(this.checkBoxSsl);
            this.Controls.Add(this.labelProxyIp);
            this.Controls.Add(this.textBoxProxyIp);
            this.Controls.Add(this.labelProxyPort);
            this.Controls.Add(this.textBoxProxyPort);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "configuresetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure RD Service";
            this.Load += new System.EventHandler(this.configuresetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox checkBoxSsl;
        private System.Windows.Forms.Label labelProxyIp;
        private System.Windows.Forms.TextBox textBoxProxyIp;
        private System.Windows.Forms.Label labelProxyPort;
        private System.Windows.Forms.TextBox textBoxProxyPort;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Button buttonSave;
    }
}
