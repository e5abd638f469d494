/*
 * A resizable window filled by one read-only, multiline text box with a vertical scroll bar, whose
 * text is set once in InitializeComponent; the window has no other behaviour.
 */
using System;
using System.Windows.Forms;

namespace EvteVel
{
	/// <summary>
	/// Help > Licences...: the licences of the components that ship beside the program.
	/// </summary>
	public class Help : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox licenceText;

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
			this.licenceText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// licenceText
			// 
			this.licenceText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.licenceText.Multiline = true;
			this.licenceText.Name = "licenceText";
			this.licenceText.ReadOnly = true;
			this.licenceText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.licenceText.TabIndex = 0;
			this.licenceText.Text = "This program ships the following components beside its executable.\r\n\r\nBouncyCastle.Cryptography 2.4.0: MIT License. Copyright (c) 2000-2024 The Legion of the Bouncy Castle Inc.\r\nSystem.Resources.Extensions 8.0.0: MIT License. Copyright (c) .NET Foundation and Contributors.\r\nSystem.Memory 4.5.5: MIT License. Copyright (c) .NET Foundation and Contributors.\r\nSystem.Buffers 4.5.1: MIT License. Copyright (c) .NET Foundation and Contributors.\r\nSystem.Numerics.Vectors 4.5.0: MIT License. Copyright (c) .NET Foundation and Contributors.\r\nSystem.Runtime.CompilerServices.Unsafe 4.5.3: MIT License. Copyright (c) .NET Foundation and Contributors.\r\n\r\nThe MIT License\r\n\r\nPermission is hereby granted, free of charge, to any person obtaining a copy of this software and associated documentation files (the \"Software\"), to deal in the Software without restriction, including without limitation the rights to use, copy, modify, merge, publish, distribute, sublicense, and/or sell copies of the Software, and to permit persons to whom the Software is furnished to do so, subject to the following conditions:\r\n\r\nThe above copyright notice and this permission notice shall be included in all copies or substantial portions of the Software.\r\n\r\nTHE SOFTWARE IS PROVIDED \"AS IS\", WITHOUT WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE.";
			// 
			// Help
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(420, 260);
			this.Controls.Add(this.licenceText);
			this.Name = "Help";
			this.Text = "Licences";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public Help()
		{
			InitializeComponent();
		}
	}
}
