/*
 * A small tool window with three number boxes, each starting at 1, and one button per operation. A
 * click parses all three boxes and hands the values and the button's operation name to
 * Form1.transformMesh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	/// <summary>Scales, rotates (degrees) or translates every frame of the selected mesh by X/Y/Z.</summary>
	public class ScaleForm : Form
	{
		private Form1 owner;
		private TextBox[] boxes = new TextBox[3];

		public ScaleForm(Form1 owner)
		{
			this.owner = owner;
			string[] axes = { "X", "Y", "Z" };
			for (int i = 0; i < 3; i++)
			{
				Controls.Add(new Label { Text = axes[i], Location = new Point(10, 13 + i * 26), Size = new Size(20, 15) });
				boxes[i] = new TextBox { Name = axes[i], Location = new Point(35, 10 + i * 26), Size = new Size(80, 20), Text = "1" };
				Controls.Add(boxes[i]);
			}
			string[] operations = { "Scale", "Rotate", "Translate" };
			for (int i = 0; i < 3; i++)
			{
				string operation = operations[i];
				Button button = new Button { Name = operation, Text = operation, Location = new Point(130, 10 + i * 26), Size = new Size(75, 22) };
				// Each lambda captures its own loop-local copy of the operation name.
				button.Click += (s, e) => apply(operation);
				Controls.Add(button);
			}
			ClientSize = new Size(215, 90);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Text = "Transform Mesh";
		}

		private void apply(string operation)
		{
			float[] v = new float[3];
			for (int i = 0; i < 3; i++)
			{
				// One unparsable box stops the transform before any vertex changes; parsing uses
				// the current culture.
				if (!float.TryParse(boxes[i].Text, out v[i]))
				{
					MessageBox.Show("\"" + boxes[i].Text + "\" is not a number");
					return;
				}
			}
			owner.transformMesh(operation, v[0], v[1], v[2]);
		}
	}
}
