/*
 * Imports BRF, OBJ and SMD files into the current collections, and exports the selected mesh or
 * body as OBJ, or a skeleton as SMD. A BRF file is appended as it is. OBJ text becomes a new mesh
 * after it is fully parsed. SMD text is parsed into bones and frames, and the SkeletonImport
 * dialog then decides what becomes a skeleton and what goes into a skeleton animation. Text files
 * go through parseLines, which tags any error with its line; doImport reports the error and
 * refreshes the lists and the modified flag only on success. The import and export coordinate
 * settings swap Y and Z on the way in and out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BRFEdit
{
	// Import of BRF, OBJ and SMD files and export as OBJ or SMD.
	public partial class Form1
	{
		/// <summary>
		/// The extension is matched without regard to case, so ".OBJ" imports as OBJ. A failed
		/// parse reports a message and changes nothing, because each importer adds its resource
		/// only after parsing has finished.
		/// </summary>
		private unsafe void doImport(string path)
		{
			string extension = Path.GetExtension(path).ToLowerInvariant();
			try
			{
				if (extension == ".brf")
				{
					// Unlike load_brf, this appends to the open document without resetting it, and
					// keeps currentFile.
					this.appendToCurrent(brf.Brf.read(path));
				}
				else if (extension == ".obj")
				{
					this.importObj(path);
				}
				else if (extension == ".smd")
				{
					if (!this.importSmd(path))
					{
						// When the SMD import adds nothing, the document is not marked modified.
						return;
					}
				}
				else
				{
					MessageBox.Show("Cannot import " + path + ": only .brf, .obj and .smd files can be imported", "Import");
					return;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not import " + path + ":\n" + ex.Message, "Import");
				return;
			}
			this.updateList();
			this.modified = true;
		}

		private void import_Click(object sender, EventArgs e)
		{
			if (this.importFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.doImport(this.importFileDialog.FileName);
			}
		}

		/// <summary>The lines of a text file split into words, each passed to parse with its
		/// words; a line that parse rejects is reported with its number.</summary>
		private static void parseLines(string path, Action<string[], string> parse)
		{
			string[] lines = File.ReadAllLines(path);
			for (int n = 0; n < lines.Length; n++)
			{
				// A null separator array splits on whitespace, and RemoveEmptyEntries drops runs
				// of spaces, so blank lines give no words and are skipped.
				string[] words = lines[n].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				try
				{
					if (words.Length > 0)
					{
						parse(words, lines[n]);
					}
				}
				catch (Exception ex)
				{
					throw new InvalidDataException("line " + (n + 1) + " \"" + lines[n].Trim() + "\": " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Words after the n numbers are ignored. Parsing uses the invariant culture, so "1.5" is
		/// accepted and "1,5" fails.
		/// </summary>
		private static float[] floats(string[] words, int first, int n)
		{
			if (words.Length < first + n)
			{
				throw new FormatException(n + " numbers expected");
			}
			float[] f = new float[n];
			for (int i = 0; i < n; i++)
			{
				f[i] = float.Parse(words[first + i], CultureInfo.InvariantCulture);
			}
			return f;
		}

		/// <summary>A 1-based OBJ index as 0-based; an empty one is -1.</summary>
		private static int objIndex(string[] parts, int i, int count)
		{
			if (parts.Length <= i || parts[i] == "")
			{
				return -1;
			}
			int index = int.Parse(parts[i]) - 1;
			if (index < 0 || index >= count)
			{
				throw new IndexOutOfRangeException("index " + parts[i] + " out of range");
			}
			return index;
		}

		private static brf.Vec3 vec(float[] f, bool swap)
		{
			// With swap on, (1, 2, 3) becomes (1, 3, 2).
			return new brf.Vec3 { x = f[0], y = swap ? f[2] : f[1], z = swap ? f[1] : f[2] };
		}

		/// <summary>An OBJ file becomes a new mesh named after the file.</summary>
		private unsafe void importObj(string path)
		{
			List<float[]> positions = new List<float[]>(), uvs = new List<float[]>(), normals = new List<float[]>();
			List<int[]> vertices = new List<int[]>(), faces = new List<int[]>();
			// Each distinct corner text, such as "3/1/2", maps to one entry in vertices, which
			// holds its position, uv and normal indices.
			Dictionary<string, int> corners = new Dictionary<string, int>();
			parseLines(path, (w, line) =>
			{
				// Lines with any other first word, such as comments, groups or materials, are
				// ignored.
				if (w[0] == "v" || w[0] == "vn")
				{
					(w[0] == "v" ? positions : normals).Add(floats(w, 1, 3));
				}
				else if (w[0] == "vt")
				{
					uvs.Add(floats(w, 1, 2));
				}
				else if (w[0] == "f")
				{
					int[] c = new int[w.Length - 1];
					for (int i = 0; i < c.Length; i++)
					{
						string[] parts = w[i + 1].Split('/');
						int[] vertex = { objIndex(parts, 0, positions.Count), objIndex(parts, 1, uvs.Count), objIndex(parts, 2, normals.Count) };
						if (vertex[0] < 0)
						{
							throw new FormatException("a face corner needs a position");
						}
						// Corners are shared only when their text is identical, so "1/1/1" twice
						// gives one vertex, but "1//1" and "1/1/1" give two.
						if (!corners.TryGetValue(w[i + 1], out c[i]))
						{
							corners[w[i + 1]] = c[i] = vertices.Count;
							vertices.Add(vertex);
						}
					}
					// Polygons are split into a fan around the first corner. A quad c0..c3 gives
					// (c0, c1, c2) and (c0, c2, c3); a face with fewer than three corners adds
					// nothing.
					for (int i = 2; i < c.Length; i++)
					{
						faces.Add(new int[] { c[0], c[i - 1], c[i] });
					}
				}
			});
			// The swap applies to positions and normals but not to uvs.
			bool swap = this.settings->importCoords;
			brf.Mesh* m = (brf.Mesh*)brf.Brf.create(3, Path.GetFileNameWithoutExtension(path));
			foreach (float[] p in positions)
			{
				*std.vector<brf.Vec3>.push(&m->positions) = vec(p, swap);
			}
			foreach (int[] v in vertices)
			{
				brf.Vertex* vertex = std.vector<brf.Vertex>.push(&m->vertices);
				vertex->position = v[0];
				// Every imported vertex gets the colour 0xFFFFFFFF.
				vertex->color = 0xFFFFFFFF;
				if (v[1] >= 0)
				{
					vertex->u = uvs[v[1]][0];
					vertex->v = uvs[v[1]][1];
				}
				if (v[2] >= 0)
				{
					vertex->normal = vec(normals[v[2]], swap);
				}
			}
			foreach (int[] f in faces)
			{
				*std.vector<brf.Face>.push(&m->faces) = new brf.Face { a = f[0], b = f[1], c = f[2] };
			}
			brf.ResourceCollection.add(currentMeshes, m);
		}

		/// <summary>An SMD file: its bones and frames are offered in SkeletonImport, and the
		/// chosen ones become a skeleton animation. False when nothing was imported.</summary>
		private unsafe bool importSmd(string path)
		{
			List<string> names = new List<string>();
			List<int> parents = new List<int>();
			List<float[][]> frames = new List<float[][]>();
			List<string> times = new List<string>();
			string section = null;
			parseLines(path, (w, line) =>
			{
				if (section == null || w[0] == "end")
				{
					// Outside a section, only nodes, skeleton or triangles opens one, so a line
					// such as "version 1" is passed over. Triangle lines are read but nothing is
					// done with them.
					section = w[0] == "nodes" || w[0] == "skeleton" || w[0] == "triangles" ? w[0] : null;
				}
				else if (section == "nodes")
				{
					int quote = line.IndexOf('"');
					// A quoted name may contain spaces, and the text between the first and last
					// quote is taken. For example, 3 "L Hand" 2 gives the name "L Hand" and parent
					// 2, since the parent is always the last word.
					names.Add(quote >= 0 ? line.Substring(quote + 1, line.LastIndexOf('"') - quote - 1) : w[1]);
					parents.Add(int.Parse(w[w.Length - 1]));
				}
				else if (section == "skeleton" && w[0] == "time")
				{
					times.Add(w[1]);
					// Each time line starts a frame with one slot per bone; bones the frame does
					// not list stay null and are later read as zeros.
					frames.Add(new float[names.Count][]);
				}
				else if (section == "skeleton")
				{
					int bone = int.Parse(w[0]);
					if (frames.Count == 0 || bone < 0 || bone >= names.Count)
					{
						throw new IndexOutOfRangeException("bone " + w[0] + " out of range");
					}
					// The six numbers are the position followed by the three Euler angles. A
					// second line for the same bone in one frame overwrites the first.
					frames[frames.Count - 1][bone] = floats(w, 1, 6);
				}
			});
			SkeletonImport dialog = new SkeletonImport();
			dialog.boneList.Items.AddRange(names.ToArray());
			foreach (string time in times)
			{
				dialog.frameList.Items.Add("Frame " + time);
			}
			// All bones and frames start selected in the dialog.
			for (int i = 0; i < names.Count; i++)
			{
				dialog.boneList.SetSelected(i, true);
			}
			for (int i = 0; i < times.Count; i++)
			{
				dialog.frameList.SetSelected(i, true);
			}
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return false;
			}
			List<int> bones = new List<int>(), chosen = new List<int>();
			foreach (int i in dialog.boneList.SelectedIndices)
			{
				bones.Add(i);
			}
			foreach (int i in dialog.frameList.SelectedIndices)
			{
				chosen.Add(i);
			}
			if (bones.Count == 0 || chosen.Count == 0)
			{
				return false;
			}
			float[] zero = new float[6];
			// The first chosen frame is the reference pose unless lastFrameRef is checked. In that
			// case the last chosen frame is the reference and is not animated: chosen [0, 1, 2, 3]
			// gives reference 3 and frames [0, 1, 2]. With a single chosen frame, no animation
			// frames remain.
			int reference = chosen[0];
			if (dialog.lastFrameRef.Checked)
			{
				reference = chosen[chosen.Count - 1];
				chosen.RemoveAt(chosen.Count - 1);
			}
			string name = Path.GetFileNameWithoutExtension(path);
			if (dialog.bonePositions.Checked)
			{
				brf.Skeleton* s = (brf.Skeleton*)brf.Brf.create(4, name);
				foreach (int i in bones)
				{
					float[] pose = frames[reference][i] ?? zero;
					brf.Bone* bone = std.vector<brf.Bone>.push(&s->bones);
					bone->name.assign(names[i]);
					// Parents are renumbered by their position in the selection, and an unselected
					// parent gives -1. For example, with bones [0, 2, 5], bone 5 with parent 2
					// gets parent 1.
					bone->parent = bones.IndexOf(parents[i]);
					bone->t = new brf.Vec3 { x = pose[0], y = pose[1], z = pose[2] };
					setRows(bone, fromEuler(new double[] { pose[3], pose[4], pose[5] }));
				}
				brf.ResourceCollection.add(currentSkeletons, s);
			}
			brf.SkeletonAnim* anim = this.currentAnimSet;
			// Unless new poses are requested, the frames go into currentAnimSet; an animation of
			// kind 5 is created when there is none.
			if (dialog.newPoses.Checked || anim == null)
			{
				anim = (brf.SkeletonAnim*)brf.Brf.create(5, name);
				brf.ResourceCollection.add(currentSkeletonAnimations, anim);
			}
			if (dialog.removeExisting.Checked)
			{
				// Empties every key list but keeps the number of bone key lists.
				for (int i = 0; i < anim->boneKeys.count; i++)
				{
					std.vector<brf.RotKey>.resize(anim->boneKeys.data + i, 0);
				}
				std.vector<brf.TransKey>.resize(&anim->translations.keys, 0);
			}
			// The bone key lists only grow, and selected bone i writes into list i.
			if (anim->boneKeys.count < bones.Count)
			{
				std.vector<std.vector<brf.RotKey>>.resize(&anim->boneKeys, bones.Count);
			}
			// With createFrames checked, the new frames follow the existing translation keys: with
			// 10 keys and 3 chosen frames, they become frames 10 to 12. Otherwise they overwrite
			// from frame 0.
			int first = dialog.createFrames.Checked ? anim->translations.keys.count : 0;
			for (int j = 0; j < chosen.Count; j++)
			{
				int f = first + j;
				float[][] frame = frames[chosen[j]];
				if (anim->translations.keys.count <= f)
				{
					std.vector<brf.TransKey>.resize(&anim->translations.keys, f + 1);
				}
				anim->translations.keys.data[f].time = f;
				if (dialog.animPos.Checked)
				{
					// The translation is taken from the first selected bone, and only when animPos
					// is checked; otherwise the key's translation is left as it was.
					float[] root = frame[bones[0]] ?? zero;
					anim->translations.keys.data[f].t = new brf.Vec3 { x = root[0], y = root[1], z = root[2] };
				}
				for (int i = 0; i < bones.Count; i++)
				{
					std.vector<brf.RotKey>* keys = anim->boneKeys.data + i;
					if (keys->count <= f)
					{
						// Each bone's key list is grown to cover frame f, and its key time is set
						// to the frame number.
						std.vector<brf.RotKey>.resize(keys, f + 1);
					}
					float[] pose = frame[bones[i]] ?? zero;
					keys->data[f].time = f;
					keys->data[f].rotation = toQuaternion(fromEuler(new double[] { pose[3], pose[4], pose[5] }));
				}
			}
			return true;
		}

		private unsafe void export_Click(object sender, EventArgs e)
		{
			// Nothing happens when no resource is selected or the export button is disabled. The
			// Skeleton tab exports SMD; any other tab exports the mesh on the Mesh tab and
			// otherwise a body.
			void* p = this.selectedResource();
			if (p == null || !this.export_obj_btn.Enabled)
			{
				return;
			}
			if (this.resTab.SelectedTab == this.Skel)
			{
				this.exportSkeleton((brf.Skeleton*)p);
				return;
			}
			this.exportFileDialog.FileName = ((std.@string*)p)->ToString() + ".obj";
			if (this.exportFileDialog.ShowDialog() == DialogResult.OK)
			{
				File.WriteAllText(this.exportFileDialog.FileName, this.resTab.SelectedTab == this.Mesh ? objText((brf.Mesh*)p) : objText((brf.Body*)p));
			}
		}

		private static string text(float f)
		{
			// The "R" round-trip format in the invariant culture writes floats that read back to
			// the same value with a "." decimal point.
			return f.ToString("R", CultureInfo.InvariantCulture);
		}

		private unsafe string objLine(string kind, brf.Vec3 v)
		{
			bool swap = this.settings->exportCoords;
			// exportCoords swaps Y and Z in the same way the import setting does.
			return kind + " " + text(v.x) + " " + text(swap ? v.z : v.y) + " " + text(swap ? v.y : v.z) + "\n";
		}

		/// <summary>A mesh as OBJ: its positions, one uv and normal per vertex, its faces.</summary>
		private unsafe string objText(brf.Mesh* m)
		{
			StringBuilder obj = new StringBuilder();
			for (int i = 0; i < m->positions.count; i++)
			{
				obj.Append(objLine("v", m->positions.data[i]));
			}
			// One vt and one vn are written per vertex, so a face corner refers to its position
			// index plus 1 and its vertex index plus 1 for both. For example, vertex 0 at position
			// 4 gives "5/1/1".
			for (int i = 0; i < m->vertices.count; i++)
			{
				obj.Append("vt " + text(m->vertices.data[i].u) + " " + text(m->vertices.data[i].v) + "\n");
				obj.Append(objLine("vn", m->vertices.data[i].normal));
			}
			for (int i = 0; i < m->faces.count; i++)
			{
				obj.Append("f");
				foreach (int c in new int[] { m->faces.data[i].a, m->faces.data[i].b, m->faces.data[i].c })
				{
					obj.Append(" " + (m->vertices.data[c].position + 1) + "/" + (c + 1) + "/" + (c + 1));
				}
				obj.Append("\n");
			}
			return obj.ToString();
		}

		/// <summary>A body as OBJ: the points of its parts (a sphere's centre, a capsule's ends)
		/// and a face per face part and manifold face.</summary>
		private unsafe string objText(brf.Body* b)
		{
			StringBuilder obj = new StringBuilder(), faces = new StringBuilder();
			int count = 0;
			for (int i = 0; i < b->parts.count; i++)
			{
				brf.Part* part = b->parts.data + i;
				// count numbers points across all parts, and first is the 1-based OBJ index of
				// this part's first point. Face lines go into a separate buffer, so they follow
				// all v lines.
				int first = count + 1;
				// Kinds 0 and 1 write one and two points and no faces. For example, a sphere
				// followed by a kind-2 part with four points gives first = 2 and the face "f 2 3 4
				// 5".
				if (part->kind < 2)
				{
					obj.Append(objLine("v", part->a));
					count++;
					if (part->kind == 1)
					{
						obj.Append(objLine("v", part->b));
						count++;
					}
					continue;
				}
				for (int j = 0; j < part->points.count; j++, count++)
				{
					obj.Append(objLine("v", part->points.data[j]));
				}
				if (part->kind == 2)
				{
					faces.Append("f");
					for (int j = 0; j < part->points.count; j++)
					{
						faces.Append(" " + (first + j));
					}
					faces.Append("\n");
				}
				for (int j = 0; j < part->faces.count; j++)
				{
					faces.Append("f");
					for (int k = 0; k < part->faces.data[j].indices.count; k++)
					{
						// Face indices are relative to the part's own points.
						faces.Append(" " + (first + part->faces.data[j].indices.data[k]));
					}
					faces.Append("\n");
				}
			}
			return obj.Append(faces).ToString();
		}

		/// <summary>A skeleton as SMD: frame 0 is its reference pose, the frames of the
		/// animation (when it has as many bones) follow.</summary>
		private unsafe void exportSkeleton(brf.Skeleton* selected)
		{
			string name = selected->name.ToString();
			// The dialog is given true when the skeleton's name contains "horse" in any case.
			SMDExport.ExportResult choice = SMDExport.Prompt(name.ToLowerInvariant().Contains("horse"));
			if (choice == SMDExport.ExportResult.Cancel)
			{
				return;
			}
			brf.ResourceCollection*[] lists = null;
			brf.Skeleton* s = selected;
			// The humanoid and horse choices export a module skeleton instead of the selected one.
			// Its file stays loaded in lists until the finally block frees it after writing.
			if (choice == SMDExport.ExportResult.Humanoid || choice == SMDExport.ExportResult.Horse)
			{
				string kind = choice == SMDExport.ExportResult.Horse ? "horse" : "human";
				s = this.moduleSkeleton(kind, out lists);
				if (s == null)
				{
					MessageBox.Show("The module has no " + kind + " skeleton", "Export");
					return;
				}
			}
			try
			{
				this.exportFileDialog.FileName = s->name.ToString() + ".smd";
				if (this.exportFileDialog.ShowDialog() == DialogResult.OK)
				{
					File.WriteAllText(this.exportFileDialog.FileName, smdText(s, this.currentAnimSet));
				}
			}
			finally
			{
				if (lists != null)
				{
					brf.Brf.free(lists);
				}
			}
		}

		/// <summary>The first skeleton of the module folders whose name holds kind; lists
		/// holds the file it was read from until the caller frees it.</summary>
		private unsafe brf.Skeleton* moduleSkeleton(string kind, out brf.ResourceCollection*[] lists)
		{
			// Searches CommonRes and then the module's Resource folder, each in sorted order. The
			// first skeleton whose lower-cased name contains kind wins, so "horse" matches
			// "Skel_Horse". A file with no match is freed at once.
			foreach (string folder in moduleFolders())
			{
				foreach (string file in brfFiles(folder))
				{
					lists = readOrNull(file);
					if (lists == null)
					{
						continue;
					}
					for (int i = 0; i < (int)brf.ResourceCollection.size(lists[4]); i++)
					{
						brf.Skeleton* candidate = (brf.Skeleton*)brf.ResourceCollection.get(lists[4], i);
						if (candidate->name.ToString().ToLowerInvariant().Contains(kind))
						{
							return candidate;
						}
					}
					brf.Brf.free(lists);
				}
			}
			lists = null;
			return null;
		}

		private static unsafe string smdText(brf.Skeleton* s, brf.SkeletonAnim* anim)
		{
			StringBuilder smd = new StringBuilder("version 1\nnodes\n");
			for (int i = 0; i < s->bones.count; i++)
			{
				// Bone names are written between quotes exactly as stored.
				smd.Append(i + " \"" + s->bones.data[i].name + "\" " + s->bones.data[i].parent + "\n");
			}
			smd.Append("end\nskeleton\n");
			// Animation frames are written only when the animation has one key list per bone;
			// otherwise just frame 0, the skeleton's reference pose. Frame f from 1 onwards uses
			// translation key f - 1.
			int frames = anim != null && anim->boneKeys.count == s->bones.count ? anim->translations.keys.count : 0;
			for (int f = 0; f <= frames; f++)
			{
				smd.Append("time " + f + "\n");
				for (int i = 0; i < s->bones.count; i++)
				{
					brf.Bone* bone = s->bones.data + i;
					std.vector<brf.RotKey>* keys = f > 0 ? anim->boneKeys.data + i : null;
					// Rotation key f - 1 is clamped to the bone's last key, and a bone with no
					// keys passes null to rotationMatrix.
					brf.RotKey* key = keys != null && keys->count > 0 ? keys->data + Math.Min(f - 1, keys->count - 1) : null;
					// In animated frames, root bones, whose parent is below 0, take the
					// animation's translation; all other bones keep their own offset.
					brf.Vec3 t = f > 0 && bone->parent < 0 ? anim->translations.keys.data[f - 1].t : bone->t;
					double[] e = toEuler(rotationMatrix(bone, key));
					smd.Append(i + " " + text(t.x) + " " + text(t.y) + " " + text(t.z) + " " + text((float)e[0]) + " " + text((float)e[1]) + " " + text((float)e[2]) + "\n");
				}
			}
			return smd.Append("end\n").ToString();
		}
	}
}
