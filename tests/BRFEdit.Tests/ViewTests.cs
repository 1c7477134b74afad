/*
 * Tests the Transform dialog, the Python console, the render view controls and paint mode. Menu
 * clicks a drop-down item by its text prefix, with & mnemonics removed. Enter types a console line
 * and feeds its key handler a carriage return. Renderer state is read straight from the RenderD3D9
 * struct behind Form1's renderContext pointer.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BRFEdit.Tests
{
	public unsafe class ViewTests
	{
		private static void Menu(Form1 form, string text)
		{
			Ui.Get<MenuStrip>(form, "menuStrip1").Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text.Replace("&", "").StartsWith(text)).PerformClick();
		}

		private static void Enter(Form f, string box, string text)
		{
			f.Controls[box].Text = text;
			Ui.Call(f, "keyPress", f, new KeyPressEventArgs('\r'));
		}

		[Fact]
		public void TheTransformDialogScalesRotatesAndTranslatesEveryFrame()
		{
			Ui.Run(() =>
			{
				string path = Sample.Write(Path.Combine(Sample.Dir(), "a.brf"));
				Form1 form = Ui.Start(path);
				Ui.Select(form, 0, 1);
				Menu(form, "Scale");
				Form dialog = Application.OpenForms.OfType<ScaleForm>().Single();
				// Position 1 starts at (2, 0, 0). Scaling X by 2 gives (4, 0, 0), 90 degrees about
				// Z gives (0, 4, 0), and +1 on X gives (1, 4, 0). The "a" step only raises a
				// message, dismissed with OK, and moves nothing, as the final check shows.
				foreach (string[] step in new[] { new[] { "2", "1", "1", "Scale" }, new[] { "0", "0", "90", "Rotate" }, new[] { "1", "0", "0", "Translate" }, new[] { "a", "0", "0", "Translate" } })
				{
					dialog.Controls["X"].Text = step[0];
					dialog.Controls["Y"].Text = step[1];
					dialog.Controls["Z"].Text = step[2];
					Ui.Answer(() => ((Button)dialog.Controls[step[3]]).PerformClick(), Ui.Press("OK"));
				}
				dialog.Close();
				Ui.Click(form, "save_btn_Click");
				brf.ResourceCollection*[] lists = brf.Brf.read(path);
				brf.Mesh* mesh = (brf.Mesh*)brf.ResourceCollection.get(lists[3], 1);
				// The first extra frame's position 1 is also (2, 0, 0), so it ends at the same
				// point; rounding absorbs float error from the rotation.
				foreach (brf.Vec3 v in new[] { mesh->positions.data[1], mesh->frames.frames.data[0].positions.data[1] })
				{
					Assert.Equal(new[] { 1f, 4f, 0f }, new[] { v.x, v.y, v.z }.Select(f => (float)System.Math.Round(f, 4)));
				}
				brf.Brf.free(lists);
				form.Dispose();
			});
		}

		[Fact]
		public void ThePythonConsoleRunsEachLineInOneEngine()
		{
			Ui.Run(() =>
			{
				Form1 form = Ui.Start();
				Menu(form, "Python Console");
				Form console = Application.OpenForms.OfType<PythonConsole>().Single();
				Enter(console, "pythonCmdBox", "x = 6");
				Enter(console, "pythonCmdBox", "print(x * 7)");
				Enter(console, "pythonCmdBox", "1 +");
				string[] lines = console.Controls["textBox2"].Text.Split('\n');
				Assert.Equal(new[] { ">>> print(x * 7)\r", "42\r" }, lines.Skip(1).Take(2));
				Assert.Contains("Syntax", lines[4]);
				// The box is cleared after each line it runs.
				Assert.Equal("", console.Controls["pythonCmdBox"].Text);
				console.Close();
				form.Dispose();
			});
		}

		[Fact]
		public void ViewButtonsMouseDragAndRenderOptionsSetTheRenderersState()
		{
			Ui.Run(() =>
			{
				Form1 form = Ui.Start();
				RenderD3D9* r = (RenderD3D9*)Ui.Ptr(form, "renderContext");
				Ui.Click(form, "flip_btn_Click");
				Assert.Equal(180f, r->alpha);
				Ui.Call(form, "mouseBtnDown", form, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
				Ui.Call(form, "renderMouseMove", form, new MouseEventArgs(MouseButtons.Left, 0, 30, 15, 0));
				// A left drag of 20 by 5 pixels turns alpha from 180 to 200 and beta to 5, one
				// unit per pixel.
				Assert.Equal(new[] { 200f, 5f }, new[] { r->alpha, r->beta });
				Ui.Call(form, "mouseBtnDown", form, new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
				Ui.Call(form, "renderMouseMove", form, new MouseEventArgs(MouseButtons.Right, 0, 10, 20, 0));
				Assert.Equal(4f, r->zoom);
				Ui.Click(form, "reset_btn_Click");
				Assert.Equal(new[] { 0f, 0f, 0f }, new[] { r->alpha, r->beta, r->zoom });
				Ui.Get<ScrollBar>(form, "vScrollBar1").Value = 50;
				Ui.Call(form, "vScrollBar1_Scroll", form, new ScrollEventArgs(ScrollEventType.EndScroll, 50));
				Assert.Equal(-12f, r->zoom);
				ContextMenuStrip menu = Ui.Get<ContextMenuStrip>(form, "renderContextMenu");
				// One click on each context-menu item leaves the colour, lighting, wireframe and
				// texturing flags all at 0.
				foreach (ToolStripItem item in menu.Items)
				{
					Ui.Call(form, "renderContextSelect", menu, new ToolStripItemClickedEventArgs(item));
				}
				Assert.Equal(new byte[] { 0, 0, 0, 0 }, new[] { r->colour, r->lighting, r->wireframe, r->texturing });
				Ui.Get<ToolStripMenuItem>(form, "toggleShadersToolStripMenuItem").PerformClick();
				// Turning shaders off drops the effect and clears the global flag; switching them
				// back on creates an effect again.
				Assert.True(r->effect == null && !Globals.shadersOn);
				Ui.Get<ToolStripMenuItem>(form, "toggleShadersToolStripMenuItem").PerformClick();
				Assert.True(r->effect != null);
				Ui.Get<CheckBox>(form, "flipAxisChk").Checked = true;
				Assert.True(r->flippedAxis);
				form.Dispose();
			});
		}

		[Fact]
		public void PaintModeEnablesItsToolsAndThePickerCursor()
		{
			Ui.Run(() =>
			{
				Form1 form = Ui.Start();
				Control render = Ui.Get<Panel>(form, "render");
				Ui.Get<CheckBox>(form, "paintMode").Checked = true;
				Assert.True(Ui.Get<CheckBox>(form, "colorPick").Enabled && Ui.Get<ComboBox>(form, "vertPaintMode").Enabled);
				Assert.Equal(Cursors.Arrow, render.Cursor);
				// The colour button opens exactly one modal window.
				Assert.Single(Ui.Answer(() => Ui.Click(form, "vertPaintColor_Click"), Ui.Press("OK")));
				Ui.Get<CheckBox>(form, "colorPick").Checked = true;
				Assert.NotEqual(Cursors.Arrow, render.Cursor);
				Ui.Get<ScrollBar>(form, "paintWeightScrollBar").Value = 50;
				Ui.Call(form, "paintWeightScrollBar_Scroll", form, new ScrollEventArgs(ScrollEventType.EndScroll, 50));
				// A bar value of 50 reads 0.5, a hundredth per step.
				Assert.Equal("0.5", Ui.Text(form, "paintWeight"));
				form.Dispose();
			});
		}
	}
}
