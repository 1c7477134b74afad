/*
 * A fixed-size, borderless, centred window with a title label and a progress bar that the caller
 * advances through moveBar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	/// <summary>The borderless progress window shown while the main window is built.</summary>
	public class LoadingForm : Form
	{
		private ProgressBar bar;

		public LoadingForm(string title)
		{
			Label label = new Label { Text = title, Location = new Point(10, 10), Size = new Size(280, 20) };
			bar = new ProgressBar { Location = new Point(10, 35), Size = new Size(280, 20) };
			Controls.Add(label);
			Controls.Add(bar);
			ClientSize = new Size(300, 65);
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			Text = title;
		}

		public void moveBar(float percent)
		{
			// The cast truncates, so 99.9 gives 99, and the value must lie in the bar's default
			// 0..100 range; Update repaints at once instead of waiting for a paint message.
			bar.Value = (int)percent;
			Update();
		}
	}
}
