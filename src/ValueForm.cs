using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	/// <summary>A small window showing one value: the selected mesh's reach.</summary>
	public class ValueForm : Form
	{
		public TextBox valueBox;

		public ValueForm()
		{
			valueBox = new TextBox { Location = new Point(10, 10), Size = new Size(160, 20) };
			Controls.Add(valueBox);
			ClientSize = new Size(180, 40);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Text = "Reach";
		}
	}
}
