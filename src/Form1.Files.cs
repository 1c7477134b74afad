/*
 * Reads the editor settings from the registry into a zeroed unmanaged block and sets up empty
 * module collections. With auto-import on, it collects shaders, textures, materials and skeleton
 * animations from the game's CommonRes folder and the module's Resource folder. It loads and saves
 * BRF files through the seven current collections, fills the list boxes and searches folders for a
 * mesh by name. Every array of collections, list boxes or kind numbers is indexed the same way: 0
 * shaders, 1 textures, 2 materials, 3 meshes, 4 skeletons, 5 skeleton animations, 6 bodies.
 * initEditor must run before anything reads settings, and renderInit must run before resetLists,
 * which uses the render context.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BRFEdit
{
	// Start-up, settings, module resources and BRF files.
	public partial class Form1
	{
		/// <summary>
		/// Creates the Direct3D 9 context once, at the render control's size at that moment; later
		/// calls keep the existing context even if the control has been resized since.
		/// </summary>
		private unsafe void renderInit()
		{
			if (this.renderContext == null)
			{
				this.renderContext = RenderD3D9.create(this.render.Width, this.render.Height);
			}
		}

		private unsafe void initEditor()
		{
			// A missing key or value reads as null, which gives empty path and module strings and
			// false flags. Each flag is true only when its stored string is exactly "1".
			const string key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit";
			// Fields of the block that are not assigned below stay zero.
			this.settings = (SettingsInfo*)Globals.newZeroed((uint)sizeof(SettingsInfo));
			this.settings->path.assign((string)Registry.GetValue(key, "path", null) ?? "");
			this.settings->module.assign((string)Registry.GetValue(key, "module", null) ?? "");
			this.settings->autoImport = (string)Registry.GetValue(key, "auto", null) == "1";
			this.settings->swapButtons = (string)Registry.GetValue(key, "buttons", null) == "1";
			this.settings->exportCoords = (string)Registry.GetValue(key, "exportCoord", null) == "1";
			this.settings->importCoords = (string)Registry.GetValue(key, "importCoord", null) == "1";
			// The stored colour is used only when the registry holds it as an integer; any other
			// type or a missing value gives gray.
			this.settings->bgCol = (Registry.GetValue(key, "bgColor", null) as int?) ?? System.Drawing.Color.Gray.ToArgb();
			// Only the first 254 UTF-8 bytes of the application folder are copied into _appDir, so
			// a longer path is cut off, possibly in the middle of a character.
			byte[] dir = Encoding.UTF8.GetBytes(Path.GetDirectoryName(typeof(Form1).Assembly.Location));
			for (int i = 0; i < dir.Length && i < 254; i++)
			{
				this._appDir[i] = (sbyte)dir[i];
			}
			this.initLists();
			this.modTextures = brf.Brf.newCollection();
			this.modMaterials = brf.Brf.newCollection();
			this.modShaders = brf.Brf.newCollection();
			this.modSkelAnims = brf.Brf.newCollection();
			Globals.shadersOn = true;
			this.updateUI();
		}

		/// <summary>The current collections, one per kind in brf.Brf.tags order.</summary>
		private unsafe brf.ResourceCollection*[] collections()
		{
			return new brf.ResourceCollection*[] { currentShaders, currentTextures, currentMaterials, currentMeshes, currentSkeletons, currentSkeletonAnimations, currentBodies };
		}

		/// <summary>Module resources: with auto-import on, the textures, materials, shaders and
		/// animations of the game's CommonRes and the module's Resource folder.</summary>
		private unsafe void loadModuleResources()
		{
			// This array follows the kind order; the null slots mean meshes, skeletons and bodies
			// are never collected from the module. clear receives k as the kind of each
			// collection.
			brf.ResourceCollection*[] mods = { modShaders, modTextures, modMaterials, null, null, modSkelAnims, null };
			for (int k = 0; k < mods.Length; k++)
			{
				if (mods[k] != null)
				{
					brf.Brf.clear(mods[k], k);
				}
			}
			this.currentAnimSet = null;
			// currentAnimSet is cleared above whether or not auto-import is on.
			if (!this.settings->autoImport)
			{
				return;
			}
			// CommonRes is read before the module's Resource folder, and each folder's files in
			// sorted order, so resources are appended in that order.
			foreach (string folder in moduleFolders())
			{
				foreach (string file in brfFiles(folder))
				{
					// A file that cannot be read is skipped without a message.
					brf.ResourceCollection*[] lists = readOrNull(file);
					if (lists == null)
					{
						continue;
					}
					for (int k = 0; k < mods.Length; k++)
					{
						if (mods[k] != null)
						{
							brf.Brf.append(mods[k], lists[k]);
							// The slot gets a new empty collection before free runs, so free does
							// not touch the collection just passed to append. Meshes, skeletons
							// and bodies read from module files are released with the rest.
							lists[k] = brf.Brf.newCollection();
						}
					}
					brf.Brf.free(lists);
				}
			}
		}

		/// <summary>
		/// Index 0 is &lt;path&gt;\CommonRes and index 1 is
		/// &lt;path&gt;\Modules\&lt;module&gt;\Resource. For example, path G and module M give
		/// G\CommonRes and G\Modules\M\Resource. showModInfo depends on this order.
		/// </summary>
		private unsafe string[] moduleFolders()
		{
			string path = this.settings->path.ToString();
			return new string[] { Path.Combine(path, "CommonRes"), Path.Combine(Path.Combine(Path.Combine(path, "Modules"), this.settings->module.ToString()), "Resource") };
		}

		/// <summary>The .brf files of a folder in name order; none when it does not exist.</summary>
		private static string[] brfFiles(string folder)
		{
			if (!Directory.Exists(folder))
			{
				return new string[0];
			}
			string[] files = Directory.GetFiles(folder, "*.brf");
			// The ordinal sort makes the order independent of culture and of the order the file
			// system lists files in. Uppercase letters sort first, so B.brf comes before a.brf.
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		/// <summary>A file's collections, or null when it cannot be read.</summary>
		private static unsafe brf.ResourceCollection*[] readOrNull(string file)
		{
			// Any exception becomes null, and callers then skip the file.
			try
			{
				return brf.Brf.read(file);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private unsafe void showModInfo()
		{
			string[] folders = moduleFolders();
			// Taking the directory name of folders[1] drops the trailing Resource, which leaves
			// the module's own folder.
			MessageBox.Show("Module folder: " + Path.GetDirectoryName(folders[1]) + "\n" + brf.ResourceCollection.size(modTextures) + " textures, " + brf.ResourceCollection.size(modMaterials) + " materials, " + brf.ResourceCollection.size(modShaders) + " shaders and " + brf.ResourceCollection.size(modSkelAnims) + " animations read from " + folders[0] + " and " + folders[1], "Module Resources");
		}

		/// <summary>
		/// The current collections are reset only after the read succeeds, so a file that fails to
		/// open leaves the open document as it was.
		/// </summary>
		private unsafe void load_brf(string path)
		{
			brf.ResourceCollection*[] loaded;
			try
			{
				loaded = brf.Brf.read(path);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not read " + path + ":\n" + ex.Message, "Open");
				return;
			}
			this.resetLists();
			this.appendToCurrent(loaded);
			this.currentFile = path;
			this.Text = this.verString + " - " + Path.GetFileName(path);
			this.updateList();
			this.modified = false;
		}

		/// <summary>Moves loaded collections (one per kind in tag order) to the end of the current ones.</summary>
		private unsafe void appendToCurrent(brf.ResourceCollection*[] loaded)
		{
			brf.ResourceCollection*[] current = this.collections();
			for (int k = 0; k < current.Length; k++)
			{
				brf.Brf.append(current[k], loaded[k]);
			}
		}

		private unsafe void save_btn_Click(object sender, EventArgs e)
		{
			// "-" is the name resetLists sets for a document with no file, so only then is the
			// user asked for a name. Cancelling leaves it at "-".
			if (this.currentFile == "-")
			{
				if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				// The chosen name is kept even if the write below fails, so the next save goes to
				// that name without asking.
				this.currentFile = this.saveFileDialog.FileName;
			}
			try
			{
				brf.Brf.write(this.currentFile, this.collections());
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not write " + this.currentFile + ":\n" + ex.Message, "Save");
				return;
			}
			this.Text = this.verString + " - " + Path.GetFileName(this.currentFile);
			this.modified = false;
		}

		private void open_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.load_brf(this.openFileDialog.FileName);
			}
		}

		private unsafe void updateList()
		{
			// The list boxes follow the kind order; skeleton animations have no list box, so index
			// 5 is skipped.
			ListBox[] lists = { shaderList, texList, matList, meshList, skelList, null, colList };
			brf.ResourceCollection*[] current = this.collections();
			for (int k = 0; k < lists.Length; k++)
			{
				if (lists[k] == null)
				{
					continue;
				}
				lists[k].BeginUpdate();
				lists[k].Items.Clear();
				for (int i = 0; i < (int)brf.ResourceCollection.size(current[k]); i++)
				{
					// Each resource pointer is read as a std.string to get the text shown. Items
					// are added in collection order, so a list index equals the resource's index.
					lists[k].Items.Add(((std.@string*)brf.ResourceCollection.get(current[k], i))->ToString());
				}
				lists[k].EndUpdate();
			}
			this.updateMaterialList(true);
		}

		/// <summary>
		/// Empties all seven current collections and the render context, and marks the document as
		/// unnamed and unmodified. renderContext must already exist.
		/// </summary>
		private unsafe void resetLists()
		{
			this.initLists();
			brf.ResourceCollection*[] current = this.collections();
			for (int k = 0; k < current.Length; k++)
			{
				brf.Brf.clear(current[k], k);
			}
			this.currentAnimSet = null;
			this.renderContext->clearAll();
			this.currentFile = "-";
			this.modified = false;
		}

		private void findMesh(string name, string folder)
		{
			if (!this.searchMesh(name, folder))
			{
				MessageBox.Show("No mesh named " + name + " in " + folder, "Find");
			}
		}

		/// <summary>
		/// The second folder is searched only when the first has no match.
		/// </summary>
		private void findMesh(string name, string folder1, string folder2)
		{
			if (!this.searchMesh(name, folder1) && !this.searchMesh(name, folder2))
			{
				MessageBox.Show("No mesh named " + name + " in " + folder1 + " or " + folder2, "Find");
			}
		}

		/// <summary>Loads the first .brf of folder that holds a mesh of that name and selects it.</summary>
		private unsafe bool searchMesh(string name, string folder)
		{
			// Each file is read in full, and only its mesh collection (index 3) is searched. The
			// file is freed before load_brf reads it again as the open document.
			foreach (string file in brfFiles(folder))
			{
				brf.ResourceCollection*[] lists = readOrNull(file);
				if (lists == null)
				{
					continue;
				}
				int found = indexOf(lists[3], name);
				brf.Brf.free(lists);
				if (found >= 0)
				{
					this.load_brf(file);
					this.resTab.SelectedTab = this.Mesh;
					this.meshList.ClearSelected();
					// The index found in the read file also applies to meshList, because load_brf
					// fills the list in collection order.
					this.meshList.SelectedIndex = found;
					return true;
				}
			}
			return false;
		}

		private static unsafe int indexOf(brf.ResourceCollection* c, string name)
		{
			// A null collection gives -1. The name must match exactly, including case.
			for (int i = 0; c != null && i < (int)brf.ResourceCollection.size(c); i++)
			{
				if (((std.@string*)brf.ResourceCollection.get(c, i))->ToString() == name)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
