/*
 * Event handlers for the main editor window. They connect the WinForms controls to native resource
 * collections, a native settings record and a render context, all reached through pointers. Most
 * handlers read control state, update the shared fields (the eight collections, selection bounds,
 * mouse-button flags and loadingData), and then call renderScene so the render context redraws.
 * The timer redraws the scene on every tick and drives animation playback. The material flag
 * checklist and the flags text box update each other, and loadingData stops that two-way sync from
 * looping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BRFEdit
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		private void meshList_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.updateMeshes();
		}
		
		/// <summary>
		/// Allocates 16 bytes and constructs a collection in place. If the allocation returns null,
		/// it returns null without constructing anything. The flag is set only after construct
		/// returns, so if construct throws, the finally block frees the raw memory instead of
		/// leaking it.
		/// </summary>
		private static unsafe brf.ResourceCollection* newResourceCollection()
		{
			brf.ResourceCollection* memory = (brf.ResourceCollection*)Globals.@new(16u);
			bool constructed = false;
			try
			{
				brf.ResourceCollection* collection = null;
				if (memory != null)
				{
					collection = brf.ResourceCollection.construct(memory);
				}
				constructed = true;
				return collection;
			}
			finally
			{
				if (!constructed)
				{
					Globals.delete(memory);
				}
			}
		}
		
		/// <summary>
		/// Creates only the collections that are still null, so calling it again keeps existing
		/// contents. Code that reads collection sizes, such as the close and drop handlers, calls
		/// this first so it never reads a null pointer.
		/// </summary>
		private unsafe void initLists()
		{
			if (this.currentResources == null)
			{
				this.currentResources = newResourceCollection();
			}
			if (this.currentMeshes == null)
			{
				this.currentMeshes = newResourceCollection();
			}
			if (this.currentMaterials == null)
			{
				this.currentMaterials = newResourceCollection();
			}
			if (this.currentTextures == null)
			{
				this.currentTextures = newResourceCollection();
			}
			if (this.currentSkeletons == null)
			{
				this.currentSkeletons = newResourceCollection();
			}
			if (this.currentBodies == null)
			{
				this.currentBodies = newResourceCollection();
			}
			if (this.currentShaders == null)
			{
				this.currentShaders = newResourceCollection();
			}
			if (this.currentSkeletonAnimations == null)
			{
				this.currentSkeletonAnimations = newResourceCollection();
			}
		}
		
		private unsafe void renderScene(bool initIt)
		{
			RenderD3D9* context = this.renderContext;
			if (context != null)
			{
				context->draw();
			}
		}
		
		private void resetDisplay()
		{
		}
		
		private void SetupMatrices()
		{
		}
		
		private unsafe void settingsPrompt()
		{
			// The settings are written out only when the prompt returns 0.
			if (SettingsForm.Prompt(this.settings) == 0)
			{
				this.saveSettings();
			}
		}
		
		private unsafe void saveSettings()
		{
			// Each setting goes to its own value under the same machine-wide registry key.
			// Booleans are stored as the strings "1" and "0", and the background colour is stored
			// as it is. After writing, the material list and UI are refreshed so the new settings
			// take effect.
			Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "path", new string(this.settings->path.c_str()));
			Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "module", new string(this.settings->module.c_str()));
			if (this.settings->autoImport)
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "auto", "1");
			}
			else
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "auto", "0");
			}
			if (this.settings->swapButtons)
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "buttons", "1");
			}
			else
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "buttons", "0");
			}
			Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "bgColor", this.settings->bgCol);
			if (this.settings->exportCoords)
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "exportCoord", "1");
			}
			else
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "exportCoord", "0");
			}
			if (this.settings->importCoords)
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "importCoord", "1");
			}
			else
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "importCoord", "0");
			}
			this.updateMaterialList(false);
			this.updateUI();
		}
		
		private unsafe void updateInterface()
		{
			// Every panel is first reset to the mesh-tab defaults, and each branch below then
			// turns on only what its tab needs. This way no panel from the previously selected tab
			// stays visible.
			this.skeletonToolStripMenuItem.Visible = false;
			this.polyCount.Visible = true;
			this.vScrollBar2.Visible = false;
			this.animTime.Visible = false;
			this.play_btn.Visible = false;
			this.frameNum.Visible = false;
			this.meshProps.Visible = true;
			this.texPanel.Visible = false;
			this.matPanel.Visible = false;
			this.export_obj_btn.Enabled = true;
			this.shaderProps.Visible = false;
			this.add_btn.Visible = false;
			this.colPanel.Visible = false;
			this.skelPanel.Visible = false;
			this.skelToolPanel.Visible = false;
			this.mainToolPanel.Visible = true;
			this.animSelection.Visible = false;
			this.meshToolStripMenuItem.Visible = false;
			if (this.resTab.SelectedTab == this.Mesh)
			{
				// matPanel is a single shared control. Adding it here moves it into the mesh's
				// Material sub-tab, where it is shown disabled so the mesh's material can be
				// viewed but not edited.
				this.page2.Controls.Add(this.matPanel);
				this.matPanel.Location = new System.Drawing.Point(-7, 2);
				this.matPanel.Height = this.page2.Height;
				this.matPanel.Visible = true;
				this.matPanel.Enabled = false;
				this.meshToolStripMenuItem.Visible = true;
				this.polyCount.Visible = true;
				this.updateMeshes();
			}
			else
			{
				// Only the mesh tab keeps rendered geometry. Every other tab clears the render
				// context before updateMeshDisplay.
				this.renderContext->clearAll();
				if (this.resTab.SelectedTab == this.Mat)
				{
					this.matPanel.Visible = true;
					// Moving the same matPanel back onto the form takes it out of page2. Its
					// height follows the window (Height - 140) and it becomes editable.
					this.Controls.Add(this.matPanel);
					this.matPanel.Location = new System.Drawing.Point(242, 58);
					this.matPanel.Height = this.Height - 140;
					this.matPanel.Enabled = true;
					this.add_btn.Visible = true;
				}
				else if (this.resTab.SelectedTab == this.Col)
				{
					this.colPanel.Visible = true;
					this.polyCount.Visible = true;
				}
				else if (this.resTab.SelectedTab == this.Shader)
				{
					this.shaderProps.Visible = true;
					this.polyCount.Visible = false;
				}
				else if (this.resTab.SelectedTab == this.Skel)
				{
					this.skelPanel.Visible = true;
					this.animTime.Visible = true;
					this.play_btn.Visible = true;
					this.frameNum.Visible = true;
					this.vScrollBar2.Visible = true;
					this.skelToolPanel.Visible = true;
					this.mainToolPanel.Visible = false;
					this.skeletonToolStripMenuItem.Visible = true;
					this.polyCount.Visible = false;
				}
				else
				{
					this.texPanel.Visible = true;
					this.add_btn.Visible = true;
				}
				this.meshProps.Visible = false;
				// Export stays enabled only on the Mesh, Collision and Skeleton tabs.
				if (this.resTab.SelectedTab != this.Col && this.resTab.SelectedTab != this.Skel)
				{
					this.export_obj_btn.Enabled = false;
				}
				this.updateMeshDisplay();
			}
			this.renderScene(false);
		}
		
		private unsafe void ReSizeView()
		{
			this.renderContext->ReSizeView(this.render.Width, this.render.Height);
		}
		
		private void onResized(object sender, EventArgs e)
		{
			// Resizing is skipped while the window is minimized. Otherwise the renderer is
			// re-initialised and its viewport is matched to the render panel's new size before
			// redrawing.
			if (this.WindowState != System.Windows.Forms.FormWindowState.Minimized)
			{
				this.renderInit();
				this.ReSizeView();
				this.renderScene(false);
			}
		}
		
		private void set_btn_Click(object sender, EventArgs e)
		{
			this.set_data();
		}
		
		private unsafe void onFormClosing(object sender, FormClosingEventArgs e)
		{
			this.initLists();
			// The save prompt appears only when some collection has content and modified is set.
			// currentSkeletonAnimations is not part of this check. Choosing Cancel keeps the form
			// open, Yes saves and then closes, and No closes without saving.
			if (brf.ResourceCollection.size(this.currentResources) > 0u || brf.ResourceCollection.size(this.currentMeshes) > 0u || brf.ResourceCollection.size(this.currentMaterials) > 0u || brf.ResourceCollection.size(this.currentTextures) > 0u || brf.ResourceCollection.size(this.currentSkeletons) > 0u || brf.ResourceCollection.size(this.currentBodies) > 0u || brf.ResourceCollection.size(this.currentShaders) > 0u)
			{
				if (this.modified)
				{
					DialogResult result = MessageBox.Show("Save before closing?", "Save?", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
					if (result != System.Windows.Forms.DialogResult.Cancel)
					{
						if (result == System.Windows.Forms.DialogResult.Yes)
						{
							this.save_btn_Click(sender, e);
						}
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
		}
		
		private void resTab_Change(object sender, EventArgs e)
		{
			this.updateInterface();
		}
		
		private void setTex_Click(object sender, EventArgs e)
		{
			this.set_data();
		}
		
		private void setKeyDown(object sender, KeyEventArgs e)
		{
			// Pressing Enter in any property box commits all edits through set_data. Marking the
			// key handled keeps the box from processing it further.
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				this.set_data();
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Wraps the tracked mouse position when it leaves the render panel. Leaving the top or
		/// left edge jumps it to 5 pixels inside the opposite edge, and leaving the bottom or right
		/// edge jumps it to 40. The real cursor is moved to match, using the form and panel offsets
		/// plus fixed margins, so dragging can continue without limit.
		/// </summary>
		private void checkMousePos(int x, int y)
		{
			int screenX = this.Left + this.render.Left + 2;
			int screenY = this.Top + this.render.Top + 32;
			if (this.lastMY <= 0)
			{
				this.lastMY = this.render.Height - 5;
				Globals.SetCursorPos(this.lastMX + screenX, this.lastMY + screenY);
			}
			else if (this.lastMY >= this.render.Height)
			{
				this.lastMY = 40;
				Globals.SetCursorPos(this.lastMX + screenX, screenY + 40);
			}
			if (this.lastMX <= 0)
			{
				this.lastMX = this.render.Width - 5;
				Globals.SetCursorPos(this.lastMX + screenX, this.lastMY + screenY);
			}
			else if (this.lastMX >= this.render.Width)
			{
				this.lastMX = 40;
				Globals.SetCursorPos(screenX + 40, this.lastMY + screenY);
			}
		}
		
		private void renderMouseUp()
		{
		}
		
		private unsafe void mouseBtnDown(object sender, MouseEventArgs e)
		{
			// Focus moves to the zoom scroll bar so that its KeyDown and KeyUp handlers receive
			// keyboard input while the user is working in the view.
			this.vScrollBar1.Select();
			this.lastMX = e.X;
			this.lastMY = e.Y;
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// swapButtons swaps the roles of the two buttons. For example, with swapButtons
				// true, a left click sets rmd rather than lmd.
				this.lmd = !this.settings->swapButtons;
				this.rmd = this.settings->swapButtons;
			}
			else
			{
				this.lmd = this.settings->swapButtons;
				this.rmd = !this.settings->swapButtons;
			}
			this.renderScene(false);
			this.renderScene(false);
		}
		
		private void mouseBtnUp(object sender, MouseEventArgs e)
		{
			// Releasing any button ends both drag modes and also turns off colour picking.
			this.lmd = false;
			this.rmd = false;
			this.colorPick.Checked = false;
		}
		
		private unsafe void vScrollBar1_Scroll(object sender, EventArgs e)
		{
			// The zoom works out to (20 - Value) / 2.5. With the designer's Maximum of 200, Value
			// 100 gives 40 - 72 = -32, and Value 20 gives 0. Moving the bar up therefore zooms in
			// toward that point.
			double range = (this.vScrollBar1.Maximum - this.vScrollBar1.Value) / 2.5;
			this.zoom = (float)(range - (this.vScrollBar1.Maximum - 20f) / 2.5);
			this.renderContext->zoom = this.zoom;
			this.renderScene(false);
		}
		
		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		private void settingsToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			this.settingsPrompt();
		}
		
		private void multimesh_CheckedChanged(object sender, EventArgs e)
		{
			this.updateMeshDisplay();
			this.renderScene(false);
		}
		
		private void origin_CheckedChanged(object sender, EventArgs e)
		{
			this.renderScene(true);
		}
		
		private void rotLock_CheckedChanged(object sender, EventArgs e)
		{
			// rotLock and rotLock2 mirror each other. Setting Checked to the value it already has
			// raises no CheckedChanged event, so the two handlers do not call each other in a
			// loop.
			this.rotLock2.Checked = this.rotLock.Checked;
		}
		
		private unsafe void animTime_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			this.frameNum.Text = "";
			// On the Skeleton tab only the time is shown. For a vertex-animated mesh, frame 0 is
			// labelled the base frame, and frame n shows the time of frames[n - 1].
			if (this.resTab.SelectedTab == this.Skel)
			{
				if (this.skelList.SelectedIndex >= 0)
				{
					this.frameNum.Text += "  Time: ";
					this.frameNum.Text += this.animTime.Value;
				}
			}
			else
			{
				if (this.vertAnim.Checked)
				{
					this.frameNum.Text += "  Frame: ";
					this.frameNum.Text += this.animTime.Value;
					if (this.animTime.Value == 0)
					{
						this.frameNum.Text += " - Base Frame";
					}
					else
					{
						if (this.meshList.SelectedIndex >= 0)
						{
							brf.Mesh* ptr = (brf.Mesh*)brf.ResourceCollection.get(this.currentMeshes, this.meshList.SelectedIndex);
							if (ptr != null)
							{
								this.frameNum.Text += " - Time: ";
								brf.SubMesh* frame = std.SubMeshList.at(&ptr->frames, (uint)(this.animTime.Value - 1));
								this.frameNum.Text += frame->time;
							}
						}
					}
				}
			}
			this.setBoneInfo();
		}
		
		private unsafe void timer_Tick(object sender, EventArgs e)
		{
			// Playback runs only when the play button is visible and checked and the range has
			// more than three positions. Otherwise the timer just redraws.
			if (this.play_btn.Visible && this.play_btn.Checked && this.animTime.Maximum > 3)
			{
				this.frameNum.Text = "Frame: ";
				if (this.resTab.SelectedTab == this.Skel)
				{
					if (this.skelList.SelectedIndex >= 0)
					{
						// Each 2 ms tick adds 10 / vScrollBar2.Value to a fractional counter. With
						// Value 10 the animation advances one unit per tick, and with Value 40 it
						// advances one unit every four ticks. The whole part becomes the step and
						// the fraction is kept, so playback speed stays smooth.
						Globals.speedCtr = (float)(10.0 / this.vScrollBar2.Value + Globals.speedCtr);
						this.timer.Interval = 2;
						if (Globals.speedCtr >= 1f)
						{
							int step = (int)Globals.speedCtr;
							Globals.speedCtr -= step;
							if (step + this.animTime.Value <= this.animTime.Maximum)
							{
								this.animTime.Value += step;
							}
							else
							{
								// When the step would pass Maximum, it retries with a reduced
								// step. If that still does not fit, it returns to Minimum.
								step = this.animTime.Value + step - this.animTime.Maximum;
								if (step + this.animTime.Value <= this.animTime.Maximum)
								{
									this.animTime.Value += step;
								}
								else
								{
									this.animTime.Value = this.animTime.Minimum;
								}
							}
							this.frameNum.Text += this.animTime.Value;
						}
						// The kept fraction is added to the integer position so the skeleton is
						// posed between keys.
						this.renderContext->animateSkeleton(this.animTime.Value + Globals.speedCtr, this.selectedSkeleton(), this.currentAnimSet);
						this.renderScene(false);
					}
				}
				else
				{
					this.timer.Interval = 100;
					if (this.animTime.Value < this.animTime.Maximum)
					{
						this.animTime.Value = this.animTime.Value + 1;
					}
					else
					{
						// Mesh frame playback loops back to position 3 instead of 0 when it
						// reaches the end.
						this.animTime.Value = 3;
					}
					this.frameNum.Text += this.animTime.Value;
				}
			}
			else
			{
				if (this.resTab.SelectedIndex == 0 && this.meshList.SelectedIndex >= 0)
				{
					// A full redraw (renderScene(true)) happens only when the mesh selection
					// differs from the one recorded in Globals.lastSel. Otherwise the scene is
					// just redrawn.
					if (Globals.lastSel != this.meshList.SelectedIndex)
					{
						Globals.lastSel = this.meshList.SelectedIndex;
						this.renderScene(true);
					}
					else
					{
						this.renderScene(false);
					}
					this.timer.Interval = 200;
				}
				else
				{
					this.timer.Interval = 200;
					this.renderScene(false);
				}
			}
		}
		
		private void play_btn_CheckedChanged(object sender, EventArgs e)
		{
		}
		
		private unsafe void new_btn_Click(object sender, EventArgs e)
		{
			// Cancel abandons the new file, and Yes saves first. After that, the collections, list
			// boxes, render context and window title are all reset.
			if (this.modified)
			{
				DialogResult result = MessageBox.Show("Save before starting a new BRF?", "Save?", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
				if (result == System.Windows.Forms.DialogResult.Cancel)
				{
					return;
				}
				if (result == System.Windows.Forms.DialogResult.Yes)
				{
					this.save_btn_Click(sender, e);
				}
			}
			this.resetLists();
			this.meshList.Items.Clear();
			this.matList.Items.Clear();
			this.texList.Items.Clear();
			this.colList.Items.Clear();
			this.skelList.Items.Clear();
			this.shaderList.Items.Clear();
			this.renderContext->clearAll();
			this.Text = this.verString;
		}
		
		private void shaderGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
		}
		
		private void colourPickerBtn_Click(object sender, EventArgs e)
		{
			if (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.matR.Text = "";
				this.matG.Text = "";
				this.matB.Text = "";
				// Each box receives the chosen colour's 0–255 channel value, and set_data applies
				// it to the material straight away.
				this.matR.Text += this.colorDialog.Color.R;
				this.matG.Text += this.colorDialog.Color.G;
				this.matB.Text += this.colorDialog.Color.B;
				this.set_data();
			}
		}
		
		private void rotLock2_CheckedChanged(object sender, EventArgs e)
		{
			this.rotLock.Checked = this.rotLock2.Checked;
		}
		
		private unsafe void boneList_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.setBoneInfo();
			int bone = this.boneList.SelectedIndex;
			// The selected bone index, -1 when none is selected, is passed to the render context.
			// A redraw happens only when both a bone and a skeleton are selected.
			this.renderContext->activeSkeletonBone = bone;
			if (bone >= 0 && this.skelList.SelectedIndex >= 0)
			{
				this.renderScene(false);
			}
		}
		
		private void setBoneRotation(object sender, KeyEventArgs e)
		{
			double rotation;
			// Non-numeric text is ignored. A number is clamped to the scroll bar's range, so with
			// the designer's 0–180 range, "250" moves the bar to 180.
			if (double.TryParse(this.boneRotation.Text, out rotation))
			{
				this.boneRotationBar.Value = Math.Max(this.boneRotationBar.Minimum, Math.Min(this.boneRotationBar.Maximum, (int)rotation));
			}
		}
		
		private void boneRotationBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			this.boneRotation.Text = "";
			this.boneRotation.Text += this.boneRotationBar.Value;
			// This calls the parameterless setBoneRotation, not the key handler above, to apply
			// the bar's value to the bone before redrawing.
			this.setBoneRotation();
			this.renderScene(false);
		}
		
		private void selectedRotAxis_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.setBoneInfo();
		}
		
		private unsafe void cropAnimationBtn_Click(object sender, EventArgs e)
		{
			// cropAnim is true while the range is cropped. Clicking then restores the full range,
			// from 0 to the number of translation keys, and shows the selection bar again.
			// Otherwise the range is cropped to selectStart..selectEnd and the bar is hidden.
			if (this.cropAnim)
			{
				if (this.skelList.SelectedIndex < 0)
				{
					return;
				}
				this.animSelection.Visible = true;
				this.animTime.Minimum = 0;
				this.animTime.Maximum = this.currentAnimSet->translations.keys.count;
				this.cropAnimationBtn.Text = "Crop to Selection";
			}
			else
			{
				this.animSelection.Visible = false;
				this.animTime.Minimum = this.selectStart;
				this.animTime.Maximum = this.selectEnd;
				this.cropAnimationBtn.Text = "Whole Animation";
			}
			this.cropAnim = !this.cropAnim;
		}
		
		private void delStartBtn_Click(object sender, EventArgs e)
		{
			// The start of the selection is kept at or before its end. The red bar is then laid
			// out over the track: left = (render.Width - 50) / Maximum * start + 32. For example,
			// with a panel width of 492, Maximum 100 and start 25, the bar starts at 442 / 100 *
			// 25 + 32 = 142.
			this.selectStart = this.animTime.Value;
			if (this.selectEnd < this.selectStart)
			{
				this.selectStart = this.selectEnd;
			}
			double width = this.render.Width - 50;
			this.animSelection.Left = (int)(width / this.animTime.Maximum * this.selectStart + 32.0);
			double right = width / this.animTime.Maximum * this.selectEnd + 32.0;
			this.animSelection.Width = (int)(right - this.animSelection.Left);
		}
		
		private void delEndBtn_Click(object sender, EventArgs e)
		{
			// The end of the selection is kept at or after its start. Only the bar's width
			// changes, measured from its current left edge.
			this.selectEnd = this.animTime.Value;
			if (this.selectEnd < this.selectStart)
			{
				this.selectEnd = this.selectStart;
			}
			double width = this.render.Width - 50;
			double right = width / this.animTime.Maximum * this.selectEnd + 32.0;
			this.animSelection.Width = (int)(right - this.animSelection.Left);
		}
		
		private void scaleUp_Click(object sender, EventArgs e)
		{
			this.scaleBones(1.05f);
			this.renderScene(false);
			this.setBoneInfo();
		}
		
		private void scaleDown_Click(object sender, EventArgs e)
		{
			// This factor is about 1 / 1.05, so a Scale Down after a Scale Up brings the bones
			// back to nearly their original size.
			this.scaleBones(0.952381f);
			this.renderScene(false);
			this.setBoneInfo();
		}
		
		private void vertPaintColor_Click(object sender, EventArgs e)
		{
			this.colorDialog.Color = this.vertPaintColor.BackColor;
			if (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.vertPaintColor.BackColor = System.Drawing.Color.FromArgb(this.colorDialog.Color.ToArgb());
			}
		}
		
		private void uv_btn_Click(object sender, EventArgs e)
		{
		}
		
		private void paintMode_CheckedChanged(object sender, EventArgs e)
		{
			// Paint mode switches to an arrow cursor, enables the pick and mode controls, and
			// keeps the Paint Mesh menu check in step.
			if (this.paintMode.Checked)
			{
				this.render.Cursor = System.Windows.Forms.Cursors.Arrow;
				this.colorPick.Enabled = true;
				this.vertPaintMode.Enabled = true;
				this.paintMeshToolStripMenuItem.Checked = true;
				return;
			}
			this.render.Cursor = System.Windows.Forms.Cursors.NoMove2D;
			this.vertPaintMode.Enabled = false;
			this.colorPick.Enabled = false;
			this.paintMeshToolStripMenuItem.Checked = false;
		}
		
		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			new AboutFrm().Show();
		}
		
		private void DropOntoForm(object sender, DragEventArgs e)
		{
			string[] files = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop, false);
			this.initLists();
			int i = 0;
			// Dropped files are imported one at a time in order, and the lists are rebuilt once at
			// the end instead of after each file.
			if (0 < files.Length)
			{
				do
				{
					this.doImport(files[i]);
					i++;
				}
				while (i < files.Length);
			}
			this.updateList();
		}
		
		private void DragEnterForm(object sender, DragEventArgs e)
		{
			// Only file drops are accepted. Any other data shows the no-drop effect.
			if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				e.Effect = System.Windows.Forms.DragDropEffects.All;
				return;
			}
			e.Effect = System.Windows.Forms.DragDropEffects.None;
		}
		
		private void scaleUpMesh(object sender, EventArgs e)
		{
			new ScaleForm(this).Show();
		}
		
		private void paintWeightScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			this.paintWeight.Text = "";
			// The 0–100 bar is shown as a weight from 0 to 1. For example, 37 becomes "0.37".
			this.paintWeight.Text += this.paintWeightScrollBar.Value / 100.0;
		}
		
		private void paintWeightBtn_CheckedChanged(object sender, EventArgs e)
		{
			if (this.paintWeightBtn.Checked)
			{
				this.render.Cursor = System.Windows.Forms.Cursors.Arrow;
				return;
			}
			this.render.Cursor = System.Windows.Forms.Cursors.NoMove2D;
		}
		
		private void setMatFlags(object sender, EventArgs e)
		{
			// loadingData is raised while the checklist is updated from the number, so
			// matFlagsListClick ignores the ItemCheck events this causes. The earlier value is
			// restored at the end, which keeps an outer caller's guard in place.
			bool wasLoading = this.loadingData;
			this.loadingData = true;
			try
			{
				if (this.matFlags.Text != "")
				{
					int flags = Convert.ToInt32(this.matFlags.Text);
					// Items 0 and 1 map to bits 0 and 1. Items 2 through 13 map to bits 3 through
					// 14, items 14 and 15 to bits 16 and 17, and item 16 to bit 28.
					if ((flags & 1) != 0)
					{
						this.matFlagList.SetItemChecked(0, true);
					}
					else
					{
						this.matFlagList.SetItemChecked(0, false);
					}
					if ((flags & 2) != 0)
					{
						this.matFlagList.SetItemChecked(1, true);
					}
					else
					{
						this.matFlagList.SetItemChecked(1, false);
					}
					int item = 2;
					while (item < 14)
					{
						int bit = item + 1;
						if (((int)Math.Pow(2.0, (double)bit) & flags) != 0)
						{
							this.matFlagList.SetItemChecked(item, true);
						}
						else
						{
							this.matFlagList.SetItemChecked(item, false);
						}
						item = bit;
					}
					int i = 14;
					while (i < 16)
					{
						if (((int)Math.Pow(2.0, (double)(i + 2)) & flags) != 0)
						{
							this.matFlagList.SetItemChecked(i, true);
						}
						else
						{
							this.matFlagList.SetItemChecked(i, false);
						}
						i++;
					}
					if (((int)Math.Pow(2.0, 28.0) & flags) != 0)
					{
						this.matFlagList.SetItemChecked(16, true);
					}
					else
					{
						this.matFlagList.SetItemChecked(16, false);
					}
					// After masking, what remains of flags is compared with multiples of 16777216.
					// At most one of items 17 through 31 gets checked. For example, a remainder of
					// 33554432 checks item 18 and clears the rest.
					flags -= (flags & -251658241);
					bool found = false;
					for (int j = 31; j > 16; j--)
					{
						if (found)
						{
							this.matFlagList.SetItemChecked(j, false);
						}
						else
						{
							if (flags == (j - 16) * 16777216)
							{
								this.matFlagList.SetItemChecked(j, true);
								found = true;
							}
							else
							{
								this.matFlagList.SetItemChecked(j, false);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A non-numeric flags value throws in Convert.ToInt32, and the exception is shown
				// in a message box.
				MessageBox.Show(ex.ToString());
			}
			if (!wasLoading)
			{
				this.loadingData = false;
			}
		}
		
		private void matFlagsListClick(object sender, ItemCheckEventArgs e)
		{
			if (!this.loadingData)
			{
				try
				{
					int index = e.Index;
					int flags = 0;
					bool rangeChanged = false;
					this.loadingData = true;
					if (index <= 16)
					{
						// ItemCheck is raised before the item's state changes. The new state is
						// applied right away, with the guard raised, so the loop below reads the
						// checklist as it will be after this click.
						this.matFlagList.SetItemCheckState(e.Index, e.NewValue);
					}
					else
					{
						if (e.NewValue == System.Windows.Forms.CheckState.Checked)
						{
							// Items 17 and above form a single choice. The clicked item alone
							// supplies that part of the value, or 0 if it is being unchecked, and
							// any previously checked item in that range is skipped below.
							flags = (e.Index - 16) * 16777216;
						}
						rangeChanged = true;
					}
					this.loadingData = false;
					// The value is rebuilt from the checklist with the same bit layout setMatFlags
					// reads. For example, items 0 and 3 checked give 1 + 2^4 = 17.
					for (int i = 0; i < 2; i++)
					{
						if (this.matFlagList.GetItemChecked(i))
						{
							flags = (int)Math.Pow(2.0, (double)i) + flags;
						}
					}
					int item = 2;
					while (item < 14)
					{
						if (this.matFlagList.GetItemChecked(item))
						{
							flags = (int)Math.Pow(2.0, (double)(item + 1)) + flags;
						}
						item++;
					}
					int k = 14;
					while (k < 16)
					{
						if (this.matFlagList.GetItemChecked(k))
						{
							flags = (int)Math.Pow(2.0, (double)(k + 2)) + flags;
						}
						k++;
					}
					if (this.matFlagList.GetItemChecked(16))
					{
						flags = (int)Math.Pow(2.0, 28.0) + flags;
					}
					if (!rangeChanged)
					{
						for (int j = 17; j < 32; j++)
						{
							if (this.matFlagList.GetItemChecked(j))
							{
								flags = (j - 16) * 16777216 + flags;
							}
						}
					}
					// Writing the text raises setMatFlags, which syncs the checklist again and
					// clears any other checked item in the single-choice range. set_data then
					// stores the value.
					this.matFlags.Text = "";
					this.matFlags.Text += flags;
					this.set_data();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString());
				}
			}
		}
		
		private void ScrollValChanged(object sender, EventArgs e)
		{
			// This sets the timer interval directly, but most paths in timer_Tick set the interval
			// again on the next tick.
			this.timer.Interval = this.vScrollBar2.Value;
		}
		
		private void manageResourcesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.showModInfo();
		}
		
		private unsafe void colorPick_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.colorPick.Checked)
				{
					// The picker cursor is loaded from the application's editorData folder the
					// first time and cached after that. If loading fails, the exception is
					// swallowed and the cursor stays as it was.
					this.render.Cursor = this.pickerCursor ?? (this.pickerCursor = new System.Windows.Forms.Cursor(new string(this._appDir) + "/editorData/picker.ico"));
				}
				else
				{
					this.render.Cursor = System.Windows.Forms.Cursors.Arrow;
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
