namespace SMDesktopStatus
{
	partial class DesktopStatusForm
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
			this.components = new System.ComponentModel.Container();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonLockSession = new System.Windows.Forms.Button();
			this.timerStatus = new System.Windows.Forms.Timer(this.components);
			this.groupBoxSessionOwner = new System.Windows.Forms.GroupBox();
			this.labelFullname = new System.Windows.Forms.Label();
			this.labelSessionOwner = new System.Windows.Forms.Label();
			this.groupBoxSessionOwner.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonHelp.Location = new System.Drawing.Point(114, 76);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(75, 23);
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.UseVisualStyleBackColor = true;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonLockSession
			// 
			this.buttonLockSession.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonLockSession.Location = new System.Drawing.Point(6, 76);
			this.buttonLockSession.Name = "buttonLockSession";
			this.buttonLockSession.Size = new System.Drawing.Size(102, 23);
			this.buttonLockSession.TabIndex = 3;
			this.buttonLockSession.Text = "Lock Session";
			this.buttonLockSession.UseVisualStyleBackColor = true;
			this.buttonLockSession.Click += new System.EventHandler(this.buttonLockSession_Click);
			// 
			// timerStatus
			// 
			this.timerStatus.Enabled = true;
			this.timerStatus.Interval = 500;
			this.timerStatus.Tick += new System.EventHandler(this.timerStatus_Tick);
			// 
			// groupBoxSessionOwner
			// 
			this.groupBoxSessionOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxSessionOwner.BackColor = System.Drawing.SystemColors.Control;
			this.groupBoxSessionOwner.Controls.Add(this.labelSessionOwner);
			this.groupBoxSessionOwner.Controls.Add(this.labelFullname);
			this.groupBoxSessionOwner.Controls.Add(this.buttonLockSession);
			this.groupBoxSessionOwner.Controls.Add(this.buttonHelp);
			this.groupBoxSessionOwner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxSessionOwner.Location = new System.Drawing.Point(5, 5);
			this.groupBoxSessionOwner.Name = "groupBoxSessionOwner";
			this.groupBoxSessionOwner.Size = new System.Drawing.Size(195, 107);
			this.groupBoxSessionOwner.TabIndex = 4;
			this.groupBoxSessionOwner.TabStop = false;
			this.groupBoxSessionOwner.Text = "Session Owner:";
			// 
			// labelFullname
			// 
			this.labelFullname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelFullname.Location = new System.Drawing.Point(7, 21);
			this.labelFullname.Name = "labelFullname";
			this.labelFullname.Size = new System.Drawing.Size(182, 21);
			this.labelFullname.TabIndex = 4;
			this.labelFullname.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSessionOwner
			// 
			this.labelSessionOwner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelSessionOwner.Location = new System.Drawing.Point(6, 43);
			this.labelSessionOwner.Name = "labelSessionOwner";
			this.labelSessionOwner.Size = new System.Drawing.Size(182, 21);
			this.labelSessionOwner.TabIndex = 5;
			this.labelSessionOwner.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DesktopStatusForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(205, 117);
			this.ControlBox = false;
			this.Controls.Add(this.groupBoxSessionOwner);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "DesktopStatusForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "SM Desktop Status";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DesktopStatusForm_FormClosing);
			this.Load += new System.EventHandler(this.DesktopStatusForm_Load);
			this.groupBoxSessionOwner.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonLockSession;
		private System.Windows.Forms.Timer timerStatus;
		private System.Windows.Forms.GroupBox groupBoxSessionOwner;
		private System.Windows.Forms.Label labelFullname;
		private System.Windows.Forms.Label labelSessionOwner;
	}
}
