/*
 * Collects a network address, mask and gateway in three text boxes whose tab order 0 to 2 follows
 * that sequence. OK and Cancel only set the dialog result, so nothing is checked here, and the
 * strings leave through the three properties unchanged.
 */
using System;
using System.Windows.Forms;

namespace EvteVel
{
	/// <summary>
	/// Asks for a static route as three strings; ValidateForm checks them through IsRouteValid.
	/// </summary>
	public class AddRouteDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox addrText;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox maskText;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox gatewayText;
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
			this.addrText = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.maskText = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.gatewayText = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "Network address:";
			// 
			// addrText
			// 
			this.addrText.Location = new System.Drawing.Point(110, 12);
			this.addrText.Name = "addrText";
			this.addrText.Size = new System.Drawing.Size(151, 20);
			this.addrText.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 41);
			this.label2.Name = "label2";
			this.label2.Text = "Network mask:";
			// 
			// maskText
			// 
			this.maskText.Location = new System.Drawing.Point(110, 38);
			this.maskText.Name = "maskText";
			this.maskText.Size = new System.Drawing.Size(151, 20);
			this.maskText.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 67);
			this.label3.Name = "label3";
			this.label3.Text = "Gateway:";
			// 
			// gatewayText
			// 
			this.gatewayText.Location = new System.Drawing.Point(110, 64);
			this.gatewayText.Name = "gatewayText";
			this.gatewayText.Size = new System.Drawing.Size(151, 20);
			this.gatewayText.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(125, 97);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(65, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(196, 97);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(65, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// AddRouteDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(275, 132);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.addrText);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.maskText);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.gatewayText);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddRouteDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add static route";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public AddRouteDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each of these properties returns raw text, possibly empty; parsing it is left to the
		/// caller.
		/// </summary>
		public string RouteAddr
		{
			get { return addrText.Text; }
		}

		public string RouteNetMask
		{
			get { return maskText.Text; }
		}

		public string RouteGateway
		{
			get { return gatewayText.Text; }
		}
	}
}
