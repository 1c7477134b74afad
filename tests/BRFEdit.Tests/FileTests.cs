/*
 * Checks opening, saving, new, exit and find through the editor window. Files are written by
 * Sample into fresh folders and opened from the command line, the open dialog or load_brf. Dialogs
 * are answered through Ui.Answer, whose returned texts are checked. A failed load must leave the
 * list and the current file unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BRFEdit.Tests
{
	public class FileTests
	{
		[Fact]
		public void OpeningAFileListsEveryRecordUnderItsTabAndNamesTheFile()
		{
			Ui.Run(() =>
			{
				string path = Sample.Write(Path.Combine(Sample.Dir(), "sample.brf"));
				Form1 form = Ui.Start();
				Ui.Answer(() => Ui.Click(form, "open_Click"), Ui.Choose(path, "Open"));
				// The title ends with the file name once a file is opened.
				Assert.Equal("BRF Edit - 0.8.9 - sample.brf", form.Text);
				Assert.Equal(new[] { "mesh_b", "mesh_a" }, Ui.Items(form, "meshList"));
				Assert.Equal(new[] { "mat_b", "mat_a" }, Ui.Items(form, "matList"));
				Assert.Equal(new[] { "tex_b", "tex_a" }, Ui.Items(form, "texList"));
				Assert.Equal(new[] { "body_b", "body_a" }, Ui.Items(form, "colList"));
				Assert.Equal(new[] { "skel_human", "skel_small" }, Ui.Items(form, "skelList"));
				Assert.Equal(new[] { "sh_b", "sh_a" }, Ui.Items(form, "shaderList"));
				form.Dispose();
			});
		}

		[Fact]
		public void SavingWritesBackTheSameBytesOfEveryRecordKind()
		{
			Ui.Run(() =>
			{
				string path = Sample.Write(Path.Combine(Sample.Dir(), "sample.brf"));
				byte[] original = File.ReadAllBytes(path);
				File.Copy(path, path + ".copy.brf");
				Form1 form = Ui.Start(path + ".copy.brf");
				Ui.Click(form, "save_btn_Click");
				// Saving an unchanged file must give byte-for-byte the same file.
				Assert.Equal(original, File.ReadAllBytes(path + ".copy.brf"));
				Ui.Get<TabControl>(form, "resTab").SelectedIndex = 2;
				Ui.Click(form, "add_btn_Click");
				Ui.Click(form, "save_btn_Click");
				// A texture added on tab 2 must appear by name in the saved bytes.
				Assert.Contains("new_texture_1", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path + ".copy.brf")));
				form.Dispose();
			});
		}

		[Fact]
		public void ANewFileAsksForANameAndCancelWritesNothing()
		{
			Ui.Run(() =>
			{
				string dir = Sample.Dir();
				Form1 form = Ui.Start();
				Ui.Get<TabControl>(form, "resTab").SelectedIndex = 2;
				Ui.Click(form, "add_btn_Click");
				// With no current file, saving shows exactly one dialog; closing it must leave the
				// folder empty.
				Assert.Single(Ui.Answer(() => Ui.Click(form, "save_btn_Click"), f => f.Close()));
				Assert.Empty(Directory.GetFiles(dir));
				Ui.Answer(() => Ui.Click(form, "save_btn_Click"), Ui.Choose(Path.Combine(dir, "new.brf"), "Save"));
				Assert.Equal("BRF Edit - 0.8.9 - new.brf", form.Text);
				form.Dispose();
				// Reopening new.brf shows the one added texture was saved.
				form = Ui.Start(Path.Combine(dir, "new.brf"));
				Assert.Equal(new[] { "new_texture_1" }, Ui.Items(form, "texList"));
				form.Dispose();
			});
		}

		[Fact]
		public void NewAndExitAskToSaveUnsavedChanges()
		{
			Ui.Run(() =>
			{
				Form1 form = Ui.Start(Sample.Write(Path.Combine(Sample.Dir(), "sample.brf")));
				Ui.Get<TabControl>(form, "resTab").SelectedIndex = 1;
				Ui.Click(form, "add_btn_Click");
				// Cancel on the exit prompt keeps the window open.
				Assert.Contains("Save before closing?", Ui.Answer(() => Ui.Click(form, "exitToolStripMenuItem_Click"), Ui.Press("Cancel"))[0]);
				Assert.False(form.IsDisposed);
				// No on the new prompt discards the added material and clears every list and the
				// file name from the title.
				Assert.Contains("Save before starting a new BRF?", Ui.Answer(() => Ui.Click(form, "new_btn_Click"), Ui.Press("No"))[0]);
				foreach (string list in new[] { "meshList", "matList", "texList", "colList", "skelList", "shaderList" })
				{
					Assert.Empty(Ui.Items(form, list));
				}
				Assert.Equal("BRF Edit - 0.8.9", form.Text);
				// Close disposes the window with no further prompt, since nothing changed after
				// new.
				form.Close();
				Assert.True(form.IsDisposed);
			});
		}

		[Fact]
		public void FindOpensTheFileHoldingTheMeshInOneOrTwoFolders()
		{
			Ui.Run(() =>
			{
				string first = Sample.Dir(), second = Sample.Dir();
				// broken.brf in the first folder cannot be read, yet the search must go on to find
				// the mesh in the second folder.
				File.WriteAllText(Path.Combine(first, "broken.brf"), "not a brf");
				string path = Sample.Write(Path.Combine(second, "b.brf"));
				Form1 form = Ui.Start("-f", "mesh_a", second);
				// mesh_a is the second mesh in the file, so index 1 is selected.
				Assert.Equal(1, Ui.Get<ListBox>(form, "meshList").SelectedIndex);
				Assert.Equal(path, Ui.Get<string>(form, "currentFile"));
				form.Dispose();
				form = Ui.Start("-f", "mesh_b", first, second);
				Assert.Equal(0, Ui.Get<ListBox>(form, "meshList").SelectedIndex);
				Assert.Equal(path, Ui.Get<string>(form, "currentFile"));
				Assert.Contains("No mesh named nothing", Ui.Answer(() => Ui.Call(form, "findMesh", "nothing", first, second), Ui.Press("OK"))[0]);
				form.Dispose();
			});
		}

		[Fact]
		public void AMissingTruncatedOrUnknownFileShowsAMessageAndLeavesTheWindowAsItWas()
		{
			Ui.Run(() =>
			{
				string dir = Sample.Dir();
				string path = Sample.Write(Path.Combine(dir, "sample.brf"));
				byte[] bytes = File.ReadAllBytes(path);
				// cut.brf drops the last 40 bytes, so reading runs short and the message names
				// Count.
				File.WriteAllBytes(Path.Combine(dir, "cut.brf"), bytes.Take(bytes.Length - 40).ToArray());
				Sample.Write(Path.Combine(dir, "odd.brf"), s => s.S("sound").I(0));
				Sample.Write(Path.Combine(dir, "part.brf"), s => s.S("body").I(1).S("b").S("cube").S("end"));
				Form1 form = Ui.Start(path);
				// messages[i] is the text expected when loading files[i].
				string[] messages = { "missing.brf", "Count", "Unknown section \"sound\"", "Unknown body part \"cube\"" };
				string[] files = { "missing.brf", "cut.brf", "odd.brf", "part.brf" };
				for (int i = 0; i < files.Length; i++)
				{
					Assert.Contains(messages[i], Ui.Answer(() => Ui.Call(form, "load_brf", Path.Combine(dir, files[i])), Ui.Press("OK"))[0]);
					Assert.Equal(new[] { "mesh_b", "mesh_a" }, Ui.Items(form, "meshList"));
					// After each failed load the window still shows sample.brf and its meshes.
					Assert.Equal(path, Ui.Get<string>(form, "currentFile"));
				}
				form.Dispose();
			});
		}
	}
}
