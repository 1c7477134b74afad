/*
 * Checks that the main window starts with its title and six resource tabs, and that visiting each
 * tab, resizing and closing raise nothing; closing the shown form also disposes it.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BRFEdit.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowComesUpWithItsTabsAndSurvivesTabSwitchResizeAndClose()
		{
			Ui.Run(() =>
			{
				Form1 form = Ui.Start();
				Assert.Equal("BRF Edit - 0.8.9", form.Text);
				TabControl tabs = Ui.Get<TabControl>(form, "resTab");
				Assert.Equal(new[] { "Meshes", "Materials", "Textures", "Collision", "Skeletons", "Shaders" }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => tabs.TabPages[i].Text));
				Assert.True(Ui.Get<Panel>(form, "render").Visible);
				for (int i = 5; i >= 0; i--)
				{
					tabs.SelectedIndex = i;
					// DoEvents lets each tab switch, and the resize below, run their handlers
					// before the next step.
					Application.DoEvents();
				}
				form.Size = new Size(1100, 780);
				Application.DoEvents();
				form.Close();
				Assert.True(form.IsDisposed);
			});
		}
	}
}
