/*
 * Shows and edits the resources of six tabs through native pointers: each tab index picks a list
 * box and a matching collection, so a list's selection maps straight to a resource. updateMeshes
 * reads the selected resource into its panel with loadingData raised. set_data writes the panel
 * back and returns early while that flag is up, so filling the controls is never written back into
 * the resource. updateMeshDisplay then refills the render context, and the combo helpers offer
 * names from both the open file's collections and the module's.
 */
using System;
using System.Windows.Forms;

namespace BRFEdit
{
	// Browsing and editing the resources of the six tabs.
	public partial class Form1
	{
		/// <summary>The list of the active tab.</summary>
		private ListBox activeList()
		{
			// The array follows resTab's page order, so SelectedIndex picks the shown tab's list
			// box; adding or moving a page means changing this array and activeCollection
			// together.
			return new ListBox[] { meshList, matList, texList, colList, skelList, shaderList }[resTab.SelectedIndex];
		}

		/// <summary>The collection of the active tab.</summary>
		private unsafe brf.ResourceCollection* activeCollection()
		{
			return new brf.ResourceCollection*[] { currentMeshes, currentMaterials, currentTextures, currentBodies, currentSkeletons, currentShaders }[resTab.SelectedIndex];
		}

		/// <summary>The resource selected in the active tab's list, or null.</summary>
		private unsafe void* selectedResource()
		{
			// A list with nothing selected gives -1, and get returns null for any index outside
			// the collection, so callers test the result for null rather than the selection.
			return brf.ResourceCollection.get(activeCollection(), activeList().SelectedIndex);
		}

		/// <summary>
		/// Looks the name up first in the open file's collection and only then in the module's; a
		/// negative index for the module too makes get yield null.
		/// </summary>
		private static unsafe void* findByName(brf.ResourceCollection* current, brf.ResourceCollection* module, string name)
		{
			int i = indexOf(current, name);
			if (i >= 0)
			{
				return brf.ResourceCollection.get(current, i);
			}
			return brf.ResourceCollection.get(module, indexOf(module, name));
		}

		private unsafe void updateMeshes()
		{
			// set_data returns at once while this flag is up, so the Text and Checked changes
			// below are not written back into the resource they came from.
			this.loadingData = true;
			try
			{
				void* p = this.selectedResource();
				if (this.resTab.SelectedTab == this.Mesh)
				{
					brf.Mesh* m = (brf.Mesh*)p;
					// Only a non-empty extra-frame list shows the timeline controls; a null mesh
					// hides them.
					bool frames = m != null && m->frames.frames.count > 0;
					this.animTime.Visible = this.play_btn.Visible = this.frameNum.Visible = frames;
					if (m != null)
					{
						this.nameBox.Text = m->name.ToString();
						this.materialBox.Text = m->material.ToString();
						this.meshFlags.Text = m->flags.ToString();
						this.vertAnim.Checked = frames;
						this.skelAnim.Checked = m->rigging.count > 0;
						this.polyCount.Text = "Polys: " + m->faces.count;
						// The material panel follows the mesh's material name, from the file or
						// else the module; an unknown name empties the panel through
						// showMaterial's null case.
						this.showMaterial((brf.Material*)findByName(currentMaterials, modMaterials, m->material.ToString()));
						// Reach is the largest distance of a base position from the origin: a
						// vertex at (3, 4, 0) gives 5, and an empty mesh gives 0.
						double reach = 0;
						for (int i = 0; i < m->positions.count; i++)
						{
							brf.Vec3 v = m->positions.data[i];
							reach = Math.Max(reach, Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z));
						}
						this.valForm.valueBox.Text = reach.ToString();
						if (frames)
						{
							this.animTime.Minimum = 0;
							// The slider runs from 0 to the frame count, so a mesh with 3 extra
							// frames gets 0..3.
							this.animTime.Maximum = m->frames.frames.count;
						}
					}
				}
				else if (this.resTab.SelectedTab == this.Mat)
				{
					if (p != null)
					{
						this.showMaterial((brf.Material*)p);
					}
				}
				else if (this.resTab.SelectedTab == this.Tex)
				{
					brf.Texture* t = (brf.Texture*)p;
					if (t != null)
					{
						this.texName.Text = t->name.ToString();
						this.texFlags.Text = t->flags.ToString();
					}
				}
				else if (this.resTab.SelectedTab == this.Shader)
				{
					brf.Shader* s = (brf.Shader*)p;
					if (s != null)
					{
						this.shaderName.Text = s->name.ToString();
						this.shader1.Text = s->technique.ToString();
						this.shader2.Text = s->fallback.ToString();
						this.shaderFile.Text = s->requires.ToString();
						this.shaderGrid.Rows.Clear();
						for (int i = 0; i < s->textureAccess.count; i++)
						{
							brf.TextureAccess a = s->textureAccess.data[i];
							this.shaderGrid.Rows.Add(a.map.ToString(), a.colorOp + " / " + a.alphaOp);
						}
					}
				}
				else if (this.resTab.SelectedTab == this.Col)
				{
					brf.Body* b = (brf.Body*)p;
					if (b != null)
					{
						this.colName.Text = b->name.ToString();
						this.colObjList.Items.Clear();
						for (int i = 0; i < b->parts.count; i++)
						{
							// kind indexes Brf.partKinds, so a kind of 1 is listed as capsule.
							this.colObjList.Items.Add(brf.Brf.partKinds[b->parts.data[i].kind]);
						}
					}
				}
				else if (this.resTab.SelectedTab == this.Skel)
				{
					this.selectSkeleton((brf.Skeleton*)p);
				}
			}
			finally
			{
				// Cleared in finally so an exception while filling the panel cannot leave set_data
				// switched off.
				this.loadingData = false;
			}
			// Runs after the flag is lowered and also when nothing is selected, so the render
			// context follows the selection either way.
			this.updateMeshDisplay();
		}

		/// <summary>Fills the material panel; the colour boxes hold 0..255.</summary>
		private unsafe void showMaterial(brf.Material* m)
		{
			// With no material every text and combo box of the panel is emptied; other controls
			// such as labels stay as they are.
			if (m == null)
			{
				foreach (Control c in this.matPanel.Controls)
				{
					if (c is TextBox || c is ComboBox)
					{
						c.Text = "";
					}
				}
				return;
			}
			this.matName.Text = m->name.ToString();
			this.matFlags.Text = m->flags.ToString();
			this.matShader.Text = m->shader.ToString();
			this.matDiffuse.Text = m->diffuseA.ToString();
			this.matDiffuse2.Text = m->diffuseB.ToString();
			this.matBump.Text = m->bump.ToString();
			this.matEnviro.Text = m->enviro.ToString();
			this.matEnviro2.Text = m->spec.ToString();
			this.matSpec.Text = m->specular.ToString();
			// The stored channels are 0..1 floats: r = 0.5 gives 127.5, which Math.Round turns
			// into 128; set_data divides by 255 again, so it comes back as about 0.502.
			this.matR.Text = Math.Round(m->r * 255f).ToString();
			this.matG.Text = Math.Round(m->g * 255f).ToString();
			this.matB.Text = Math.Round(m->b * 255f).ToString();
		}

		private unsafe void updateMeshDisplay()
		{
			// The context is emptied first so that only the current selection is drawn.
			this.renderContext->clearAll();
			// With multimesh checked on the mesh tab every selected mesh is added, and the
			// single-selection path below is skipped.
			if (this.resTab.SelectedTab == this.Mesh && this.multimesh.Checked)
			{
				foreach (int i in this.meshList.SelectedIndices)
				{
					this.renderContext->add(brf.ResourceCollection.get(currentMeshes, i));
				}
				return;
			}
			void* p = this.selectedResource();
			if (p != null)
			{
				this.renderContext->add(p);
			}
		}

		/// <summary>Writes the active tab's panel back into the selected resource.</summary>
		private unsafe void set_data()
		{
			ListBox list = activeList();
			void* p = this.selectedResource();
			// Nothing is written while updateMeshes is filling the panel or when no resource is
			// selected.
			if (this.loadingData || p == null)
			{
				return;
			}
			string name;
			try
			{
				if (this.resTab.SelectedTab == this.Mesh)
				{
					brf.Mesh* m = (brf.Mesh*)p;
					// A non-numeric box makes Convert throw; the catch below shows the error and
					// returns before the name is written or modified is set.
					m->flags = (uint)Convert.ToInt32(this.meshFlags.Text);
					m->material.assign(this.materialBox.Text);
					name = this.nameBox.Text;
				}
				else if (this.resTab.SelectedTab == this.Mat)
				{
					brf.Material* m = (brf.Material*)p;
					// Every number is parsed into a local before any field changes, so one bad box
					// leaves the whole material untouched; colours go from 0..255 back to 0..1, so
					// 255 becomes 1.
					uint flags = (uint)Convert.ToInt32(this.matFlags.Text);
					float specular = Convert.ToSingle(this.matSpec.Text);
					float r = Convert.ToInt32(this.matR.Text) / 255f;
					float g = Convert.ToInt32(this.matG.Text) / 255f;
					float b = Convert.ToInt32(this.matB.Text) / 255f;
					m->flags = flags;
					m->specular = specular;
					m->r = r;
					m->g = g;
					m->b = b;
					m->shader.assign(this.matShader.Text);
					m->diffuseA.assign(this.matDiffuse.Text);
					m->diffuseB.assign(this.matDiffuse2.Text);
					m->bump.assign(this.matBump.Text);
					m->enviro.assign(this.matEnviro.Text);
					m->spec.assign(this.matEnviro2.Text);
					name = this.matName.Text;
				}
				else if (this.resTab.SelectedTab == this.Tex)
				{
					((brf.Texture*)p)->flags = (uint)Convert.ToInt32(this.texFlags.Text);
					name = this.texName.Text;
				}
				else if (this.resTab.SelectedTab == this.Shader)
				{
					brf.Shader* s = (brf.Shader*)p;
					s->requires = (uint)Convert.ToInt32(this.shaderFile.Text);
					s->technique.assign(this.shader1.Text);
					s->fallback.assign(this.shader2.Text);
					name = this.shaderName.Text;
				}
				else
				{
					// Collision bodies and skeletons only have their name edited here.
					name = (this.resTab.SelectedTab == this.Col ? this.colName : this.skelName).Text;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return;
			}
			((std.@string*)p)->assign(name);
			// The name was just written through a string pointer, which works because every
			// resource struct in brf begins with its name; the list entry is replaced only when
			// its text differs.
			if ((string)list.Items[list.SelectedIndex] != name)
			{
				list.Items[list.SelectedIndex] = name;
			}
			this.modified = true;
		}

		/// <summary>Refills the material, texture and shader combos with the file's and the
		/// module's names; false first reloads the module resources.</summary>
		private unsafe void updateMaterialList(bool cached)
		{
			if (!cached)
			{
				this.loadModuleResources();
			}
			fillCombo(this.materialBox, currentMaterials, modMaterials);
			fillCombo(this.matDiffuse, currentTextures, modTextures);
			fillCombo(this.matShader, currentShaders, modShaders);
		}

		private static unsafe void fillCombo(ComboBox box, brf.ResourceCollection* current, brf.ResourceCollection* module)
		{
			// The shown text is kept across Items.Clear and put back afterwards, so a name typed
			// or set by updateMeshes survives the refill.
			string text = box.Text;
			box.Items.Clear();
			// File entries come before module entries, so a name present in both appears twice.
			foreach (brf.ResourceCollection* c in new brf.ResourceCollection*[] { current, module })
			{
				for (int i = 0; i < (int)brf.ResourceCollection.size(c); i++)
				{
					box.Items.Add(((std.@string*)brf.ResourceCollection.get(c, i))->ToString());
				}
			}
			box.Text = text;
		}

		/// <summary>Appends a new material or texture with a fresh name and selects it.</summary>
		private unsafe void add_btn_Click(object sender, EventArgs e)
		{
			bool material = this.resTab.SelectedTab == this.Mat;
			brf.ResourceCollection* c = material ? currentMaterials : currentTextures;
			string name;
			int n = 0;
			do
			{
				// n counts up from 1 until a name is free: with new_texture_1 and new_texture_2
				// present, the new one is new_texture_3.
				name = (material ? "new_material_" : "new_texture_") + ++n;
			}
			while (indexOf(c, name) >= 0);
			// Kinds index Brf.tags, where 1 is texture and 2 is material; create zeroes the record
			// and sets its name.
			brf.ResourceCollection.add(c, brf.Brf.create(material ? 2 : 1, name));
			ListBox list = material ? matList : texList;
			list.Items.Add(name);
			// Clearing first leaves only the new entry selected in a multi-select list;
			// updateMaterialList(true) then offers the new name in the combos without reloading
			// the module.
			list.ClearSelected();
			list.SelectedIndex = list.Items.Count - 1;
			this.updateMaterialList(true);
			this.modified = true;
		}
	}
}
