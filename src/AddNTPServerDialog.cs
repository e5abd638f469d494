/*
 * A fixed-size modal form with one text box; OK and Cancel only set the dialog result, and Enter
 * and Escape press them through AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace EvteVel
{
	/// <summary>
	/// Asks for the name of an NTP server, returned as typed.
	/// </summary>
	public class AddNTPServerDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox serverText;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.serverText = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "NTP server:";
			// 
			// serverText
			// 
			this.serverText.Location = new System.Drawing.Point(85, 12);
			this.serverText.Name = "serverText";
			this.serverText.Size = new System.Drawing.Size(176, 20);
			this.serverText.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(125, 45);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(65, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(196, 45);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(65, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// AddNTPServerDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(275, 80);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.serverText);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddNTPServerDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add NTP server";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public AddNTPServerDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the box's text as typed, with no check or trimming, so it may be empty; read it
		/// after ShowDialog returns OK.
		/// </summary>
		public string NTPServerName
		{
			get { return serverText.Text; }
		}
	}
}
