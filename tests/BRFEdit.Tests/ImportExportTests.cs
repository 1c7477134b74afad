/*
 * Checks importing OBJ, SMD and BRF files and exporting OBJ and SMD through the editor window.
 * Imports come from the start command line, a file drop, import_Click or doImport; the
 * SkeletonImport dialog is answered with chosen options. Results are checked by saving through
 * Saved and reading the file back with brf.Brf.read, whose lists are freed with brf.Brf.free. Here
 * list 3 holds meshes, list 4 skeletons and list 5 skeleton animations.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BRFEdit.Tests
{
	public unsafe class ImportExportTests
	{
		/// <summary>
		/// Four positions, three texture coordinates and one normal in two triangles; the corner
		/// pairs 1/1, 2/2, 3/3 and 4/1 give four distinct vertices.
		/// </summary>
		private const string Obj = "v 0 0 0\nv 1 0 0\nv 0 2 0\nv 0 0 3\nvt 0 0\nvt 1 0\nvt 0 1\nvn 0 0 1\nf 1/1/1 2/2/1 3/3/1\nf 1/1/1 3/3/1 4/1/1\n";
		/// <summary>
		/// Three bones in a chain, root, arm and hand, over three frames; frame 1 moves the root to
		/// x 5 and turns it by pi/2 about z, and frame 2 has no key for hand.
		/// </summary>
		private const string Smd = "version 1\nnodes\n0 \"root\" -1\n1 \"arm\" 0\n2 \"hand\" 1\nend\nskeleton\ntime 0\n0 0 0 0 0 0 0\n1 1 0 0 0 0 0\n2 2 0 0 0 0 0\ntime 1\n0 5 0 0 0 0 1.5707963\n1 1 0 0 0 0 0\n2 2 0 0 0 0 0\ntime 2\n0 6 0 0 0 0 0\n1 1 0 0 0 0 0\nend\n";

		/// <summary>Saves the window's records to path and reads them back, one collection per kind.</summary>
		private static brf.ResourceCollection*[] Saved(Form1 form, string path)
		{
			// Points the window at path first so save_btn_Click writes there without a save
			// dialog.
			Ui.Set(form, "currentFile", path);
			Ui.Click(form, "save_btn_Click");
			return brf.Brf.read(path);
		}

		private static int[] Counts(brf.Mesh* m)
		{
			return new[] { m->positions.count, m->vertices.count, m->faces.count };
		}

		[Fact]
		public void AnObjFileBecomesAMeshFromTheStartADropOrFileImportAndTheCoordinateSettingSwapsYAndZ()
		{
			string dir = Sample.Dir(), obj = Path.Combine(dir, "cube.obj");
			File.WriteAllText(obj, Obj);
			Ui.Run(() =>
			{
				try
				{
					Form1 form = Ui.Start(obj);
					Ui.Call(form, "DropOntoForm", form, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { obj }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
					// Sets importCoord to 1 so the next import swaps y and z; the finally block
					// deletes the key again.
					Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "importCoord", "1");
					form.Dispose();
					form = Ui.Start();
					Ui.Answer(() => Ui.Click(form, "import_Click"), Ui.Choose(obj, "Open"));
					Assert.Equal(new[] { "cube" }, Ui.Items(form, "meshList"));
					brf.ResourceCollection*[] lists = Saved(form, Path.Combine(dir, "swapped.brf"));
					// Counts are 4 positions, 4 vertices and 2 faces.
					Assert.Equal(new[] { 4, 4, 2 }, Counts((brf.Mesh*)brf.ResourceCollection.get(lists[3], 0)));
					// Position 2 is (0, 2, 0) in the file; its z of 2 shows y and z were swapped.
					Assert.Equal(2f, ((brf.Mesh*)brf.ResourceCollection.get(lists[3], 0))->positions.data[2].z);
					brf.Brf.free(lists);
					form.Dispose();
				}
				finally
				{
					Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\BRFEdit", false);
				}
			});
		}

		[Fact]
		public void ABrfDroppedOnTheWindowAddsItsRecordsAndOtherFilesAreRefused()
		{
			Ui.Run(() =>
			{
				string dir = Sample.Dir();
				Form1 form = Ui.Start(Sample.Write(Path.Combine(dir, "a.brf")));
				string other = Sample.Write(Path.Combine(dir, "b.BRF"));
				Ui.Call(form, "DropOntoForm", form, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { other }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
				// A dropped .BRF with an upper-case extension is accepted, and its two meshes are
				// added after the two already open.
				Assert.Equal(new[] { "mesh_b", "mesh_a", "mesh_b", "mesh_a" }, Ui.Items(form, "meshList"));
				File.WriteAllText(Path.Combine(dir, "notes.txt"), "x");
				Assert.Contains("only .brf, .obj and .smd", Ui.Answer(() => Ui.Call(form, "doImport", Path.Combine(dir, "notes.txt")), Ui.Press("OK"))[0]);
				form.Dispose();
			});
		}

		[Fact]
		public void MalformedLinesAndIndicesOutOfRangeAreReportedWithTheirLine()
		{
			Ui.Run(() =>
			{
				string dir = Sample.Dir();
				string[] files = { "v 1 x 2\n", "v 0 0 0\nv 1 0 0\nf 1 2 9\n", "nodes\n0 \"a\" -1\nend\nskeleton\ntime 0\n4 0 0 0 0 0 0\nend\n" };
				// Each message names the line, and for range errors the line text and the bad
				// index or bone.
				string[] messages = { "line 1", "line 3 \"f 1 2 9\": index 9 out of range", "line 6 \"4 0 0 0 0 0 0\": bone 4 out of range" };
				Form1 form = Ui.Start();
				for (int i = 0; i < files.Length; i++)
				{
					string path = Path.Combine(dir, "bad" + i + (i < 2 ? ".obj" : ".smd"));
					File.WriteAllText(path, files[i]);
					Assert.Contains(messages[i], Ui.Answer(() => Ui.Call(form, "doImport", path), Ui.Press("OK"))[0]);
				}
				// No failed import leaves a mesh behind.
				Assert.Empty(Ui.Items(form, "meshList"));
				form.Dispose();
			});
		}

		[Fact]
		public void AnSmdOpensTheSkeletonImportAndEachOptionShapesTheAnimation()
		{
			Ui.Run(() =>
			{
				string dir = Sample.Dir(), smd = Path.Combine(dir, "walk.smd");
				File.WriteAllText(smd, Smd);
				Form1 form = Ui.Start(Sample.Write(Path.Combine(dir, "a.brf")));
				// Cancel closes the dialog with nothing imported; its texts list the three bones
				// and frames 0 to 2.
				string seen = Ui.Answer(() => Ui.Call(form, "doImport", smd), Ui.Press("Cancel"))[0];
				Assert.Contains("root arm hand", seen);
				Assert.Contains("Frame 0 Frame 1 Frame 2", seen);
				Ui.Answer(() => Ui.Call(form, "doImport", smd), Ui.Press("Import"));
				Ui.Answer(() => Ui.Call(form, "doImport", smd), f =>
				{
					SkeletonImport d = (SkeletonImport)f;
					// Dropping hand and keeping the last frame gives the walk animation two bone
					// key lists and three translation keys.
					d.boneList.SetSelected(2, false);
					d.lastFrameRef.Checked = false;
					d.bonePositions.Checked = d.animPos.Checked = true;
					Ui.Press("Import")(f);
				});
				Ui.Select(form, 4, 0);
				Ui.Answer(() => Ui.Call(form, "doImport", smd), f =>
				{
					SkeletonImport d = (SkeletonImport)f;
					d.newPoses.Checked = d.removeExisting.Checked = false;
					Ui.Press("Import")(f);
				});
				Ui.Answer(() => Ui.Call(form, "doImport", smd), f =>
				{
					SkeletonImport d = (SkeletonImport)f;
					d.newPoses.Checked = d.createFrames.Checked = false;
					Ui.Press("Import")(f);
				});
				brf.ResourceCollection*[] lists = Saved(form, Path.Combine(dir, "a.brf"));
				// Four animations are saved; indices 1 to 3 are checked against shapes.
				Assert.Equal(4u, brf.ResourceCollection.size(lists[5]));
				int[][] shapes = { new[] { 3, 2 }, new[] { 3, 2 }, new[] { 2, 3 } };
				for (int i = 0; i < 3; i++)
				{
					brf.SkeletonAnim* anim = (brf.SkeletonAnim*)brf.ResourceCollection.get(lists[5], i == 0 ? 1 : i + 1);
					Assert.Equal(shapes[i], new[] { anim->boneKeys.count, anim->translations.keys.count });
				}
				brf.SkeletonAnim* walk = (brf.SkeletonAnim*)brf.ResourceCollection.get(lists[5], 3);
				// Frame 1 has root x 5 and a z turn of pi/2, whose quaternion z is sin(pi/4),
				// about 0.7071.
				Assert.Equal(new[] { "walk", "5", "0.7071" }, new[] { walk->name.ToString(), walk->translations.keys.data[1].t.x.ToString(), walk->boneKeys.data[0].data[1].rotation.z.ToString("0.0000") });
				brf.Skeleton* skeleton = (brf.Skeleton*)brf.ResourceCollection.get(lists[4], 2);
				// The imported skeleton walk has arm as bone 1 with parent 0 and x 1, as in the
				// SMD frame 0.
				Assert.Equal(new[] { "walk", "arm", "0", "1" }, new[] { skeleton->name.ToString(), skeleton->bones.data[1].name.ToString(), skeleton->bones.data[1].parent.ToString(), skeleton->bones.data[1].t.x.ToString() });
				brf.Brf.free(lists);
				form.Dispose();
			});
		}

		[Fact]
		public void ExportWritesObjAndSmdThatImportBackAndCancelWritesNothing()
		{
			Ui.Run(() =>
			{
				string dir = Sample.Dir();
				Form1 form = Ui.Start(Sample.Write(Path.Combine(dir, "a.brf")));
				foreach (int tab in new[] { 0, 3 })
				{
					// Entry 1 of tab 0 is mesh_a and entry 1 of tab 3 is body_a; each is exported
					// to OBJ and imported back.
					Ui.Select(form, tab, 1);
					Ui.Answer(() => Ui.Click(form, "export_Click"), Ui.Choose(Path.Combine(dir, "out" + tab + ".obj"), "Save"));
					Ui.Call(form, "doImport", Path.Combine(dir, "out" + tab + ".obj"));
				}
				Ui.Select(form, 4, 0);
				// Cancel on the skeleton export writes nothing, so the folder holds exactly four
				// files afterwards.
				Ui.Answer(() => Ui.Click(form, "export_Click"), Ui.Press("Cancel"));
				Ui.Answer(() => Ui.Click(form, "export_Click"), f =>
				{
					Ui.Find<CheckBox>(f, c => c.Text == "CustomSkeleton").Checked = true;
					Ui.Press("Export")(f);
				}, Ui.Choose(Path.Combine(dir, "out.smd"), "Save"));
				Assert.Equal(new[] { "a.brf", "out.smd", "out0.obj", "out3.obj" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
				Ui.Answer(() => Ui.Call(form, "doImport", Path.Combine(dir, "out.smd")), Ui.Press("Import"));
				brf.ResourceCollection*[] lists = Saved(form, Path.Combine(dir, "a.brf"));
				// The reimported mesh_a matches the original in counts, and the body exported as
				// OBJ gives 7 positions, 7 vertices and 3 faces.
				Assert.Equal(Counts((brf.Mesh*)brf.ResourceCollection.get(lists[3], 1)), Counts((brf.Mesh*)brf.ResourceCollection.get(lists[3], 2)));
				Assert.Equal(new[] { 7, 7, 3 }, Counts((brf.Mesh*)brf.ResourceCollection.get(lists[3], 3)));
				brf.SkeletonAnim* anim = (brf.SkeletonAnim*)brf.ResourceCollection.get(lists[5], 2);
				// The animation imported from the exported SMD has 3 bone key lists and 5
				// translation keys.
				Assert.Equal(new[] { 3, 5 }, new[] { anim->boneKeys.count, anim->translations.keys.count });
				brf.Brf.free(lists);
				form.Dispose();
			});
		}
	}
}
