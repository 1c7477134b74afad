/*
 * Shows a small modal dialog that asks which skeleton (humanoid or horse) an SMD export should use
 * and whether it is custom, then folds both answers into a single ExportResult. Callers go through
 * the static Prompt method, which creates the form, presets it, shows it and disposes it
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	public class SMDExport : Form
	{
		public enum ExportResult
		{
			Humanoid,
			Horse,
			CustomHumanoid,
			CustomHorse,
			Cancel
		}

		private Label label1;

		private Button export_btn;

		private Button cancel_btn;

		public TextBox scale;

		private GroupBox groupBox1;

		private RadioButton radioButton2;

		private RadioButton radioButton1;

		private CheckBox customCheck;

		public CheckBox scaleCheck;

		private CheckBox YZswap;

		private CheckBox checkBox1;

		private TextBox textBox1;

		private CheckBox checkBox3;

		private Container components;

		/// <summary>
		/// The horse flag only preselects a radio button, and the user may change it. Any close
		/// other than the Export button, such as the window close box, gives Cancel. For example,
		/// Horse selected with CustomSkeleton ticked returns CustomHorse.
		/// </summary>
		public static ExportResult Prompt(bool horse)
		{
			using SMDExport dialog = new SMDExport();
			if (horse)
			{
				dialog.radioButton1.Checked = false;
				dialog.radioButton2.Checked = true;
			}
			else
			{
				dialog.radioButton1.Checked = true;
				dialog.radioButton2.Checked = false;
			}
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return ExportResult.Cancel;
			}
			if (dialog.radioButton1.Checked)
			{
				return dialog.customCheck.Checked ? ExportResult.CustomHumanoid : ExportResult.Humanoid;
			}
			return dialog.customCheck.Checked ? ExportResult.CustomHorse : ExportResult.Horse;
		}

		/// <summary>
		/// Protected, so outside code goes through Prompt. If building the controls throws, the
		/// half-built form is disposed before the exception is rethrown.
		/// </summary>
		protected SMDExport()
		{
			try
			{
				InitializeComponent();
			}
			catch
			{
				base.Dispose(disposing: true);
				throw;
			}
		}

		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMDExport));
			label1 = new System.Windows.Forms.Label();
			export_btn = new System.Windows.Forms.Button();
			cancel_btn = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			radioButton2 = new System.Windows.Forms.RadioButton();
			radioButton1 = new System.Windows.Forms.RadioButton();
			customCheck = new System.Windows.Forms.CheckBox();
			groupBox1.SuspendLayout();
			SuspendLayout();
			label1.Location = new System.Drawing.Point(8, 135);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(290, 30);
			label1.TabIndex = 0;
			label1.Text = "Note: Currently if you want to use a custom skeleton, you must export from the skeleton brf file itself";
			export_btn.DialogResult = System.Windows.Forms.DialogResult.OK;
			export_btn.Location = new System.Drawing.Point(197, 112);
			export_btn.Name = "export_btn";
			export_btn.Size = new System.Drawing.Size(73, 22);
			export_btn.TabIndex = 1;
			export_btn.Text = "Export";
			export_btn.UseVisualStyleBackColor = true;
			cancel_btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancel_btn.Location = new System.Drawing.Point(118, 112);
			cancel_btn.Name = "cancel_btn";
			cancel_btn.Size = new System.Drawing.Size(73, 22);
			cancel_btn.TabIndex = 2;
			cancel_btn.Text = "Cancel";
			cancel_btn.UseVisualStyleBackColor = true;
			groupBox1.Controls.Add(customCheck);
			groupBox1.Controls.Add(radioButton2);
			groupBox1.Controls.Add(radioButton1);
			groupBox1.Location = new System.Drawing.Point(117, 12);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(152, 94);
			groupBox1.TabIndex = 4;
			groupBox1.TabStop = false;
			groupBox1.Text = "Skeleton Type";
			radioButton2.AutoSize = true;
			radioButton2.Location = new System.Drawing.Point(13, 42);
			radioButton2.Name = "radioButton2";
			radioButton2.Size = new System.Drawing.Size(53, 17);
			radioButton2.TabIndex = 1;
			radioButton2.Text = "Horse";
			radioButton2.UseVisualStyleBackColor = true;
			radioButton1.AutoSize = true;
			radioButton1.Checked = true;
			radioButton1.Location = new System.Drawing.Point(13, 19);
			radioButton1.Name = "radioButton1";
			radioButton1.Size = new System.Drawing.Size(73, 17);
			radioButton1.TabIndex = 0;
			radioButton1.TabStop = true;
			radioButton1.Text = "Humanoid";
			radioButton1.UseVisualStyleBackColor = true;
			customCheck.AutoSize = true;
			customCheck.Location = new System.Drawing.Point(13, 71);
			customCheck.Name = "customCheck";
			customCheck.Size = new System.Drawing.Size(103, 17);
			customCheck.TabIndex = 2;
			customCheck.Text = "CustomSkeleton";
			customCheck.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.AutoSize = true;
			base.ClientSize = new System.Drawing.Size(294, 168);
			base.Controls.Add(groupBox1);
			base.Controls.Add(cancel_btn);
			base.Controls.Add(export_btn);
			base.Controls.Add(label1);
			base.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			base.Location = new System.Drawing.Point(104, 83);
			base.MaximumSize = new System.Drawing.Size(355, 200);
			base.MinimumSize = new System.Drawing.Size(300, 200);
			base.Name = "SMDExport";
			base.ShowInTaskbar = false;
			base.Text = "SMD Export";
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(performLayout: false);
		}

		/// <summary>
		/// The finally block ensures the base form is disposed even if disposing the component
		/// container throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
					return;
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			base.Dispose(disposing: false);
		}
	}
}
