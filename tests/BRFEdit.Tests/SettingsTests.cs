/*
 * Drives the settings, resource, update and About menu items of Form1 and checks what they store
 * in and read from the BRFEdit registry key. Every test runs on the shared UI thread through
 * Ui.Run. Clean deletes the key afterwards, even when an assertion fails, so no settings leak into
 * the next test. Read-back is checked on a second form, after the first is disposed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BRFEdit.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// Registry.GetValue and SetValue need the full path with the hive, while DeleteSubKeyTree
		/// below takes it relative to LocalMachine.
		/// </summary>
		private const string Key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit";

		private static void Clean(Action body)
		{
			Ui.Run(() =>
			{
				try
				{
					body();
				}
				finally
				{
					// Passing false means a missing key, as after a test that saved nothing,
					// raises no error.
					Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\BRFEdit", false);
				}
			});
		}

		/// <summary>
		/// Relies on the dialog's first text box holding the path and the second the module, and
		/// sets the chosen colour through the colour button's BackColor.
		/// </summary>
		private static Action<Form> Fill(string path, bool on, Color colour, string button)
		{
			return f =>
			{
				TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
				boxes[0].Text = path;
				boxes[1].Text = "mod";
				foreach (CheckBox c in f.Controls.OfType<CheckBox>())
				{
					c.Checked = on;
				}
				Ui.Find<Button>(f, b => b.Text == "Background colour...").BackColor = colour;
				Ui.Press(button)(f);
			};
		}

		[Fact]
		public void SettingsAreStoredAppliedAndReadBackAndCancelChangesNothing()
		{
			Clean(() =>
			{
				Form1 form = Ui.Start();
				Ui.Answer(() => Ui.Click(form, "settingsToolStripMenuItem1_Click"), Fill("/games/mb", true, Color.FromArgb(255, 10, 20, 30), "OK"));
				// Each check box is stored as "1", and the colour is stored as its ARGB integer.
				Assert.Equal(new object[] { "/games/mb", "mod", "1", "1", "1", "1", Color.FromArgb(255, 10, 20, 30).ToArgb() }, new[] { "path", "module", "auto", "buttons", "exportCoord", "importCoord", "bgColor" }.Select(n => Registry.GetValue(Key, n, null)));
				Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), Ui.Get<Panel>(form, "render").BackColor.ToArgb());
				Ui.Answer(() => Ui.Click(form, "settingsToolStripMenuItem1_Click"), Fill("/elsewhere", false, Color.Red, "Cancel"));
				Assert.Equal("/games/mb", Registry.GetValue(Key, "path", null));
				form.Dispose();
				// A fresh form reads the stored values back; Texts joins control texts with
				// spaces, hence the padded matches below.
				form = Ui.Start();
				bool[] boxes = null;
				string shown = Ui.Answer(() => Ui.Click(form, "settingsToolStripMenuItem1_Click"), f => { boxes = f.Controls.OfType<CheckBox>().Select(c => c.Checked).ToArray(); Ui.Press("Cancel")(f); })[0];
				Assert.Equal(new[] { true, true, true, true }, boxes);
				Assert.Contains(" /games/mb ", shown);
				Assert.Contains(" mod ", shown);
				Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), Ui.Get<Panel>(form, "render").BackColor.ToArgb());
				form.Dispose();
			});
		}

		[Fact]
		public void ModuleResourcesFillTheCombosAndManageResourcesCountsThem()
		{
			Clean(() =>
			{
				string game = Sample.Dir();
				Directory.CreateDirectory(Path.Combine(game, "CommonRes"));
				Directory.CreateDirectory(Path.Combine(game, "Modules", "mod", "Resource"));
				Sample.Write(Path.Combine(game, "CommonRes", "common.brf"));
				Sample.Write(Path.Combine(game, "Modules", "mod", "Resource", "mod.brf"));
				Registry.SetValue(Key, "path", game);
				Registry.SetValue(Key, "module", "mod");
				Registry.SetValue(Key, "auto", "1");
				// With auto on, both files load when the form starts, so each combo lists the
				// entries of both files in file order.
				Form1 form = Ui.Start();
				Assert.Equal(new[] { "mat_b", "mat_a", "mat_b", "mat_a" }, Ui.Get<ComboBox>(form, "materialBox").Items.Cast<string>());
				Assert.Equal(4, Ui.Get<ComboBox>(form, "matDiffuse").Items.Count);
				Assert.Equal(4, Ui.Get<ComboBox>(form, "matShader").Items.Count);
				string info = Ui.Answer(() => Ui.Click(form, "manageResourcesToolStripMenuItem_Click"), Ui.Press("OK"))[0];
				Assert.Contains(Path.Combine(game, "Modules", "mod"), info);
				// Each sample file holds two of every kind, so the two files give four of each.
				Assert.Contains("4 textures, 4 materials, 4 shaders and 4 animations", info);
				form.Dispose();
			});
		}

		[Fact]
		public void CheckForUpdatesAsksTheStandInServerThroughTheProxySetting()
		{
			string server = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/update_server.py");
			int port = 18089;
			Clean(() =>
			{
				Form1 form = Ui.Start();
				// Routing every request through the local port lets the stub answer whatever
				// address the update check asks for.
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
				Assert.Empty(Ui.Answer(() => Ui.Click(form, "checkForUpdatesToolStripMenuItem_Click"), Ui.Press("OK")));
				foreach (string version in new[] { "89", "90" })
				{
					Process process = Process.Start(new ProcessStartInfo("python3", server + " " + port + " " + version) { UseShellExecute = false });
					try
					{
						System.Threading.Thread.Sleep(1500);
						string seen = Ui.Answer(() => Ui.Click(form, "checkForUpdatesToolStripMenuItem_Click"), Ui.Press("OK"), Ui.Press("No"))[0];
						// The stub answers 89 and then 90. The window title carries 0.8.9, and
						// only 90 is reported as a new version.
						Assert.Contains(version == "89" ? "is up to date" : "A new version of BRFEdit is available", seen);
					}
					finally
					{
						process.Kill();
						process.WaitForExit();
					}
				}
				form.Dispose();
			});
		}

		[Fact]
		public void HelpAboutShowsTheAboutWindow()
		{
			Ui.Run(() =>
			{
				Form1 form = Ui.Start();
				Ui.Click(form, "aboutToolStripMenuItem_Click");
				// About opens without blocking, so it is found among the open forms rather than
				// answered through Ui.Answer.
				Form about = Application.OpenForms.OfType<AboutFrm>().Single();
				Assert.Contains("BRF Edit - 0.8.9", Ui.Texts(about));
				about.Close();
				form.Dispose();
			});
		}
	}
}
