/*
 * Drives the editor window through the Ui and Sample helpers and checks record edits end to end.
 * Each test writes a fresh sample file, opens it in a Form1, selects entries by tab index and
 * entry index, and types into, clicks or reads named controls. Edits are committed through
 * setKeyDown with Return or through set_btn_Click. The window is then reread, or the file is saved
 * and opened again, to show the values reached the records.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BRFEdit.Tests
{
	public class EditTests
	{
		/// <summary>
		/// Writes a new sample.brf into a fresh folder and returns an open window on it, so no test
		/// sees another test's edits.
		/// </summary>
		private static Form1 Open(out string path)
		{
			path = Sample.Write(Path.Combine(Sample.Dir(), "sample.brf"));
			return Ui.Start(path);
		}

		[Fact]
		public void SelectingAnEntryShowsItsFieldsOnEveryTab()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Ui.Select(form, 0, 0);
				// Entry 0 of tab 0 is mesh_b, which holds two polygons and uses material mat_b.
				Assert.Equal(new[] { "mesh_b", "mat_b", "0", "Polys: 2" }, new[] { "nameBox", "materialBox", "meshFlags", "polyCount" }.Select(c => Ui.Text(form, c)));
				Assert.True(Ui.Get<CheckBox>(form, "skelAnim").Checked);
				Assert.Equal(new[] { "mat_b", "256", "sh_b", "tex_b", "bump_b", "env_b", "spec_b", "0.25", "255", "128", "0" }, new[] { "matName", "matFlags", "matShader", "matDiffuse", "matBump", "matEnviro", "matEnviro2", "matSpec", "matR", "matG", "matB" }.Select(c => Ui.Text(form, c)));
				// The material panel is disabled for mat_b and enabled for mat_a, so its state
				// follows the selected record.
				Assert.False(Ui.Get<Panel>(form, "matPanel").Enabled);
				Ui.Select(form, 1, 1);
				Assert.Equal("mat_a", Ui.Text(form, "matName"));
				Assert.True(Ui.Get<Panel>(form, "matPanel").Enabled);
				Ui.Select(form, 2, 0);
				Assert.Equal(new[] { "tex_b", "5" }, new[] { "texName", "texFlags" }.Select(c => Ui.Text(form, c)));
				Ui.Select(form, 3, 1);
				Assert.Equal("body_a", Ui.Text(form, "colName"));
				Assert.Equal(new[] { "face", "manifold" }, Ui.Items(form, "colObjList"));
				Ui.Select(form, 4, 0);
				Assert.Equal("skel_human", Ui.Text(form, "skelName"));
				Ui.Select(form, 5, 0);
				Assert.Equal(new[] { "sh_b", "tech_b", "fall_b", "2" }, new[] { "shaderName", "shader1", "shader2", "shaderFile" }.Select(c => Ui.Text(form, c)));
				// Cell 1 of the first shader grid row must read "3 / 4".
				Assert.Equal("3 / 4", Ui.Get<DataGridView>(form, "shaderGrid").Rows[0].Cells[1].Value);
				form.Dispose();
			});
		}

		[Fact]
		public void SetWritesEveryPanelBackAndTheValuesAreSaved()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				// Each row begins with the tab index, followed by control name and value pairs
				// typed into entry 0 of that tab.
				string[][] edits =
				{
					new[] { "0", "nameBox", "mesh_x", "meshFlags", "7", "materialBox", "mat_a" },
					new[] { "1", "matName", "mat_x", "matR", "51", "matShader", "sh_a", "matEnviro2", "spec_x" },
					new[] { "2", "texName", "tex_x", "texFlags", "9" },
					new[] { "3", "colName", "body_x" },
					new[] { "4", "skelName", "skel_x" },
					new[] { "5", "shaderName", "sh_x", "shader1", "tech_x", "shaderFile", "12" },
				};
				foreach (string[] edit in edits)
				{
					Ui.Select(form, int.Parse(edit[0]), 0);
					for (int i = 1; i < edit.Length; i += 2)
					{
						Ui.Type(form, edit[i], edit[i + 1]);
					}
					// Return in setKeyDown commits the typed fields; the rename must already show
					// in meshList before saving.
					Ui.Call(form, "setKeyDown", form, new KeyEventArgs(Keys.Return));
				}
				Assert.Equal(new[] { "mesh_x", "mesh_a" }, Ui.Items(form, "meshList"));
				Ui.Click(form, "save_btn_Click");
				form.Dispose();
				// Reopening the saved file is what proves the values were written, not just left
				// in the controls.
				form = Ui.Start(path);
				foreach (string[] edit in edits)
				{
					Ui.Select(form, int.Parse(edit[0]), 0);
					for (int i = 1; i < edit.Length; i += 2)
					{
						Assert.Equal(edit[i + 1], Ui.Text(form, edit[i]));
					}
				}
				form.Dispose();
			});
		}

		[Fact]
		public void FlagsNumberAndCheckListFollowEachOtherAndTheColourButtonWritesTheColour()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Ui.Select(form, 1, 1);
				CheckedListBox flags = Ui.Get<CheckedListBox>(form, "matFlagList");
				// 1 + 8 + 65536 + 3 * 16777216 = 50397193, which must tick list items 0, 2, 14 and
				// 19.
				Ui.Type(form, "matFlags", (1 + 8 + 65536 + 3 * 16777216).ToString());
				Assert.Equal(new[] { 0, 2, 14, 19 }, flags.CheckedIndices.Cast<int>());
				// Ticking item 1 adds 2, so the number box must follow to 50397195.
				flags.SetItemChecked(1, true);
				Assert.Equal((2 + 1 + 8 + 65536 + 3 * 16777216).ToString(), Ui.Text(form, "matFlags"));
				Ui.Get<ColorDialog>(form, "colorDialog").Color = Color.FromArgb(10, 20, 30);
				Ui.Answer(() => Ui.Click(form, "colourPickerBtn_Click"), Ui.Press("OK"));
				Assert.Equal(new[] { "10", "20", "30" }, new[] { "matR", "matG", "matB" }.Select(c => Ui.Text(form, c)));
				// Selecting another material and coming back reloads the fields, so matG still
				// reading 20 shows the colour button wrote the record.
				Ui.Select(form, 1, 0);
				Ui.Select(form, 1, 1);
				Assert.Equal("20", Ui.Text(form, "matG"));
				// The material, texture and shader combo boxes list names in file order.
				Assert.Equal(new[] { "mat_b", "mat_a" }, Ui.Get<ComboBox>(form, "materialBox").Items.Cast<string>());
				Assert.Equal(new[] { "tex_b", "tex_a" }, Ui.Get<ComboBox>(form, "matDiffuse").Items.Cast<string>());
				Assert.Equal(new[] { "sh_b", "sh_a" }, Ui.Get<ComboBox>(form, "matShader").Items.Cast<string>());
				form.Dispose();
			});
		}

		[Fact]
		public void ANonNumericFlagsOrColourIsReportedAndChangesNothing()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				foreach (string box in new[] { "matFlags", "matR" })
				{
					Ui.Select(form, 1, 0);
					Ui.Type(form, "matName", "renamed");
					// A non-numeric value makes set_btn_Click raise two dialogs, each closed with
					// OK, and their joined texts must name FormatException.
					Assert.Contains("FormatException", string.Join(" ", Ui.Answer(() =>
					{
						Ui.Type(form, box, "lots");
						Ui.Click(form, "set_btn_Click");
					}, Ui.Press("OK"), Ui.Press("OK"))));
					Ui.Select(form, 1, 1);
					Ui.Select(form, 1, 0);
					// After reselecting, mat_b keeps its name and a red of 255, so the valid
					// rename typed with the bad value was not stored either.
					Assert.Equal(new[] { "mat_b", "255" }, new[] { "matName", "matR" }.Select(c => Ui.Text(form, c)));
				}
				form.Dispose();
			});
		}

		[Fact]
		public void AddMoveAndSortChangeTheRecordsThemselves()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Ui.Select(form, 1, 0);
				Ui.Click(form, "add_btn_Click");
				// The added material is selected at index 2, past the two existing ones, and
				// moving it up places it at index 1.
				Assert.Equal(2, Ui.Get<ListBox>(form, "matList").SelectedIndex);
				Ui.Click(form, "moveResUp_Click");
				Ui.Select(form, 0, 0);
				Ui.Click(form, "moveResDown_Click");
				Ui.Select(form, 3, 0);
				Ui.Click(form, "sortBtn_Click");
				Ui.Click(form, "save_btn_Click");
				form.Dispose();
				form = Ui.Start(path);
				Assert.Equal(new[] { "mat_b", "new_material_1", "mat_a" }, Ui.Items(form, "matList"));
				Assert.Equal(new[] { "mesh_a", "mesh_b" }, Ui.Items(form, "meshList"));
				Assert.Equal(new[] { "body_a", "body_b" }, Ui.Items(form, "colList"));
				Ui.Select(form, 3, 0);
				// body_a still holds face and manifold after the sort, so the parts moved with
				// their record.
				Assert.Equal(new[] { "face", "manifold" }, Ui.Items(form, "colObjList"));
				form.Dispose();
			});
		}

		[Fact]
		public void ShowReachShowsTheSelectedMeshsReachAndFollowsTheSelection()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				ToolStripMenuItem item = Ui.Get<ToolStripMenuItem>(form, "showReachToolStripMenuItem");
				item.PerformClick();
				ValueForm reach = Ui.Get<ValueForm>(form, "valForm");
				Assert.True(reach.Visible);
				Ui.Select(form, 0, 0);
				// The reach of mesh_b reads 2; after scaling x by 2 it reads 4.
				Assert.Equal("2", reach.valueBox.Text);
				Ui.Type(form, "nameBox", "mesh_b");
				Ui.Call(form, "transformMesh", "Scale", 2f, 1f, 1f);
				// Selecting another mesh and back refreshes the reach window.
				Ui.Select(form, 0, 1);
				Ui.Select(form, 0, 0);
				Assert.Equal("4", reach.valueBox.Text);
				item.PerformClick();
				Assert.False(reach.Visible);
				form.Dispose();
			});
		}
	}
}
