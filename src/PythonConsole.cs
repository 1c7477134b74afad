/*
 * Builds a console window with a multiline text area above a single-line command box, whose key
 * presses go to the keyPress handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace BRFEdit
{
	public partial class PythonConsole : Form
	{
		private TextBox pythonCmdBox;
		private TextBox textBox2;
		private Container components;
		public PythonConsole()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout stays suspended while the controls are set up, then one PerformLayout pass places
		/// them.
		/// </summary>
		private void InitializeComponent()
		{
			this.pythonCmdBox = new TextBox();
			this.textBox2 = new TextBox();
			base.SuspendLayout();
			this.pythonCmdBox.Location = new Point(3, 237);
			this.pythonCmdBox.Name = "pythonCmdBox";
			this.pythonCmdBox.Size = new Size(430, 20);
			this.pythonCmdBox.TabIndex = 0;
			this.pythonCmdBox.KeyPress += new KeyPressEventHandler(this.keyPress);
			this.textBox2.Location = new Point(3, 3);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new Size(430, 228);
			this.textBox2.TabIndex = 1;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(436, 261);
			base.Controls.Add(this.textBox2);
			base.Controls.Add(this.pythonCmdBox);
			base.Name = "PythonConsole";
			base.ShowIcon = false;
			this.Text = "Python Console";
			base.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
