/*
 * A fixed-size About dialog that shows a single version label and an OK button; both the button
 * click and the Enter key close it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	public class AboutFrm : Form
	{
		public AboutFrm()
		{
			Label label = new Label { Text = "BRF Edit - 0.8.9", Location = new Point(10, 15), Size = new Size(220, 20) };
			Button ok = new Button { Text = "OK", Location = new Point(80, 45), DialogResult = DialogResult.OK };
			ok.Click += (s, e) => Close();
			Controls.Add(label);
			Controls.Add(ok);
			AcceptButton = ok;
			ClientSize = new Size(240, 80);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Text = "About";
		}
	}
}
