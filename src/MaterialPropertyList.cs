/*
 * Builds a borderless form, kept out of the taskbar, holding one panel of material fields: name,
 * diffuse and shader pickers, fall-off, bump and environment boxes, specular with R, G and B
 * values, a flags box, a flag checklist and a Set button. No event handlers are attached here.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace BRFEdit
{
	public class MaterialPropertyList : Form
	{
		/// <summary>
		/// The panel is public and starts hidden, so none of these fields show until its Visible is
		/// set true.
		/// </summary>
		public Panel matPanel;
		private ComboBox matDiffuse;
		private ComboBox comboBox2;
		private Label label34;
		private CheckedListBox matFlagList;
		private TextBox matFlags;
		private Button colourPickerBtn;
		private ComboBox matShader;
		private Label label13;
		private Label label12;
		private TextBox matB;
		private Label label11;
		private TextBox matSpec;
		private Label label10;
		private TextBox matG;
		private Label label5;
		private TextBox matR;
		private Label label8;
		private TextBox matEnviro;
		private Label label7;
		private TextBox matBump;
		private Label label6;
		private TextBox matDiffuse2;
		private Label label9;
		private Button setMat;
		private Label label2;
		private TextBox matName;
		private Container components;
		public MaterialPropertyList()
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

		private void InitializeComponent()
		{
			this.matPanel = new Panel();
			this.matDiffuse = new ComboBox();
			this.comboBox2 = new ComboBox();
			this.label34 = new Label();
			this.matFlagList = new CheckedListBox();
			this.matFlags = new TextBox();
			this.colourPickerBtn = new Button();
			this.matShader = new ComboBox();
			this.label13 = new Label();
			this.label12 = new Label();
			this.matB = new TextBox();
			this.label11 = new Label();
			this.matSpec = new TextBox();
			this.label10 = new Label();
			this.matG = new TextBox();
			this.label5 = new Label();
			this.matR = new TextBox();
			this.label8 = new Label();
			this.matEnviro = new TextBox();
			this.label7 = new Label();
			this.matBump = new TextBox();
			this.label6 = new Label();
			this.matDiffuse2 = new TextBox();
			this.label9 = new Label();
			this.setMat = new Button();
			this.label2 = new Label();
			this.matName = new TextBox();
			this.matPanel.SuspendLayout();
			base.SuspendLayout();
			this.matPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.matPanel.Controls.Add(this.matDiffuse);
			this.matPanel.Controls.Add(this.comboBox2);
			this.matPanel.Controls.Add(this.label34);
			this.matPanel.Controls.Add(this.matFlagList);
			this.matPanel.Controls.Add(this.matFlags);
			this.matPanel.Controls.Add(this.colourPickerBtn);
			this.matPanel.Controls.Add(this.matShader);
			this.matPanel.Controls.Add(this.label13);
			this.matPanel.Controls.Add(this.label12);
			this.matPanel.Controls.Add(this.matB);
			this.matPanel.Controls.Add(this.label11);
			this.matPanel.Controls.Add(this.matSpec);
			this.matPanel.Controls.Add(this.label10);
			this.matPanel.Controls.Add(this.matG);
			this.matPanel.Controls.Add(this.label5);
			this.matPanel.Controls.Add(this.matR);
			this.matPanel.Controls.Add(this.label8);
			this.matPanel.Controls.Add(this.matEnviro);
			this.matPanel.Controls.Add(this.label7);
			this.matPanel.Controls.Add(this.matBump);
			this.matPanel.Controls.Add(this.label6);
			this.matPanel.Controls.Add(this.matDiffuse2);
			this.matPanel.Controls.Add(this.label9);
			this.matPanel.Controls.Add(this.setMat);
			this.matPanel.Controls.Add(this.label2);
			this.matPanel.Controls.Add(this.matName);
			this.matPanel.Location = new Point(3, 4);
			this.matPanel.Name = "matPanel";
			this.matPanel.Size = new Size(179, 529);
			this.matPanel.TabIndex = 30;
			this.matPanel.Visible = false;
			this.matDiffuse.FormattingEnabled = true;
			this.matDiffuse.Location = new Point(60, 30);
			this.matDiffuse.Name = "matDiffuse";
			this.matDiffuse.Size = new Size(115, 21);
			this.matDiffuse.TabIndex = 51;
			this.comboBox2.FormattingEnabled = true;
			this.comboBox2.Items.AddRange(new object[]
			{
				"default",
				"+1",
				"+2",
				"+3",
				"+4",
				"+5",
				"+6",
				"+7",
				"-8",
				"-7",
				"-6",
				"-5",
				"-4",
				"-3",
				"-2",
				"-1"
			});
			this.comboBox2.Location = new Point(46, 224);
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new Size(58, 21);
			this.comboBox2.TabIndex = 49;
			this.comboBox2.Visible = false;
			this.label34.Location = new Point(4, 222);
			this.label34.Name = "label34";
			this.label34.Size = new Size(44, 26);
			this.label34.TabIndex = 50;
			this.label34.Text = "Render Order";
			this.label34.Visible = false;
			this.matFlagList.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.matFlagList.FormattingEnabled = true;
			this.matFlagList.Items.AddRange(new object[]
			{
				"No Fog                                        1",
				"No Lighting                                   2",
				"No Z-Write                                   4",
				"No Depth Test",
				"Specular Enable",
				"Alpha Testing",
				"Uniform Lighting",
				"Blend",
				"Blend Add",
				"Blend Multiply *",
				"Blend Factor **",
				"Alpha Test 1",
				"Alpha Test 128",
				"Alpha Test 256 *                                   15  (14)",
				"Render First                                          17",
				"Origin at Camera                                   18  (16)",
				"Invert Bumpmap",
				"Render Order +1",
				"Render Order +2",
				"Render Order +3",
				"Render Order +4",
				"Render Order +5",
				"Render Order +6",
				"Render Order +7",
				"Render Order -8",
				"Render Order -7",
				"Render Order -6",
				"Render Order -5",
				"Render Order -4",
				"Render Order -3",
				"Render Order -2",
				"Render Order -1"
			});
			this.matFlagList.Location = new Point(8, 277);
			this.matFlagList.Name = "matFlagList";
			this.matFlagList.Size = new Size(164, 244);
			this.matFlagList.TabIndex = 1;
			this.matFlags.Location = new Point(8, 251);
			this.matFlags.Name = "matFlags";
			this.matFlags.Size = new Size(104, 20);
			this.matFlags.TabIndex = 41;
			this.colourPickerBtn.Location = new Point(67, 197);
			this.colourPickerBtn.Name = "colourPickerBtn";
			this.colourPickerBtn.Size = new Size(35, 21);
			this.colourPickerBtn.TabIndex = 40;
			this.colourPickerBtn.Text = ">";
			this.colourPickerBtn.UseVisualStyleBackColor = true;
			this.matShader.FormattingEnabled = true;
			this.matShader.Location = new Point(60, 58);
			this.matShader.Name = "matShader";
			this.matShader.Size = new Size(115, 21);
			this.matShader.TabIndex = 39;
			this.label13.AutoSize = true;
			this.label13.Location = new Point(8, 61);
			this.label13.Name = "label13";
			this.label13.Size = new Size(41, 13);
			this.label13.TabIndex = 38;
			this.label13.Text = "Shader";
			this.label12.AutoSize = true;
			this.label12.Location = new Point(108, 226);
			this.label12.Name = "label12";
			this.label12.Size = new Size(14, 13);
			this.label12.TabIndex = 36;
			this.label12.Text = "B";
			this.matB.Location = new Point(130, 223);
			this.matB.Name = "matB";
			this.matB.Size = new Size(45, 20);
			this.matB.TabIndex = 35;
			this.label11.AutoSize = true;
			this.label11.Location = new Point(8, 174);
			this.label11.Name = "label11";
			this.label11.Size = new Size(49, 13);
			this.label11.TabIndex = 34;
			this.label11.Text = "Specular";
			this.matSpec.Location = new Point(60, 171);
			this.matSpec.Name = "matSpec";
			this.matSpec.Size = new Size(44, 20);
			this.matSpec.TabIndex = 33;
			this.label10.AutoSize = true;
			this.label10.Location = new Point(108, 200);
			this.label10.Name = "label10";
			this.label10.Size = new Size(15, 13);
			this.label10.TabIndex = 32;
			this.label10.Text = "G";
			this.matG.Location = new Point(130, 197);
			this.matG.Name = "matG";
			this.matG.Size = new Size(45, 20);
			this.matG.TabIndex = 31;
			this.label5.AutoSize = true;
			this.label5.Location = new Point(109, 174);
			this.label5.Name = "label5";
			this.label5.Size = new Size(15, 13);
			this.label5.TabIndex = 30;
			this.label5.Text = "R";
			this.matR.Location = new Point(130, 171);
			this.matR.Name = "matR";
			this.matR.Size = new Size(45, 20);
			this.matR.TabIndex = 29;
			this.label8.AutoSize = true;
			this.label8.Location = new Point(8, 142);
			this.label8.Name = "label8";
			this.label8.Size = new Size(37, 13);
			this.label8.TabIndex = 28;
			this.label8.Text = "Enviro";
			this.matEnviro.Location = new Point(60, 140);
			this.matEnviro.Name = "matEnviro";
			this.matEnviro.Size = new Size(115, 20);
			this.matEnviro.TabIndex = 27;
			this.label7.AutoSize = true;
			this.label7.Location = new Point(8, 115);
			this.label7.Name = "label7";
			this.label7.Size = new Size(34, 13);
			this.label7.TabIndex = 26;
			this.label7.Text = "Bump";
			this.matBump.Location = new Point(60, 113);
			this.matBump.Name = "matBump";
			this.matBump.Size = new Size(115, 20);
			this.matBump.TabIndex = 25;
			this.label6.AutoSize = true;
			this.label6.Location = new Point(8, 88);
			this.label6.Name = "label6";
			this.label6.Size = new Size(38, 13);
			this.label6.TabIndex = 24;
			this.label6.Text = "Fall-off";
			this.matDiffuse2.Location = new Point(60, 86);
			this.matDiffuse2.Name = "matDiffuse2";
			this.matDiffuse2.Size = new Size(115, 20);
			this.matDiffuse2.TabIndex = 23;
			this.label9.AutoSize = true;
			this.label9.Location = new Point(8, 34);
			this.label9.Name = "label9";
			this.label9.Size = new Size(40, 13);
			this.label9.TabIndex = 22;
			this.label9.Text = "Diffuse";
			this.setMat.Location = new Point(118, 251);
			this.setMat.Name = "setMat";
			this.setMat.Size = new Size(57, 20);
			this.setMat.TabIndex = 20;
			this.setMat.Text = "Set";
			this.setMat.UseVisualStyleBackColor = true;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(8, 7);
			this.label2.Name = "label2";
			this.label2.Size = new Size(35, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "Name";
			this.matName.Location = new Point(60, 3);
			this.matName.Name = "matName";
			this.matName.Size = new Size(115, 20);
			this.matName.TabIndex = 7;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(186, 535);
			base.Controls.Add(this.matPanel);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "MaterialPropertyList";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			this.Text = "MaterialPropertyList";
			this.matPanel.ResumeLayout(false);
			this.matPanel.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
