/*
 * Handles user actions on the editor's main form: reordering and sorting the entries of each
 * resource tab's list, checking a local version number against a remote one, and switching render
 * options. Each reorder moves a list-box entry and then calls Globals.swapResources with the same
 * two indices on the matching current* collection, so the shown names and the stored resources
 * keep one order. The modified flag is set after each move and after each sort. Render options are
 * written through the renderContext pointer and, for some, followed by Globals.updateRenderer or
 * renderScene. The update check swallows any exception in each of its three steps.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Net;
using System.Drawing;

namespace BRFEdit
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Moves the selected entry of the active tab's list one place up. Globals.swapResources is
        /// given the same old and new index as the list-box move, so both refer to the same positions.
        /// </summary>
        private unsafe void moveResUp_Click(object sender, System.EventArgs e)
        {
            // oldIndex and newIndex are shared by every tab branch below; only one branch runs per
            // click, picked by the selected tab.
            int oldIndex, newIndex;
            string item;

            if(resTab.SelectedTab == Mesh)
            {
                // A test of greater than 0 rejects both the first entry, which cannot go higher,
                // and no selection, which reads as -1.
                if(meshList.SelectedIndex > 0)
                {
                    oldIndex = meshList.SelectedIndex;
                    item = (string)meshList.Items[meshList.SelectedIndex];
                    // Remove-then-insert is the move: with entries A B C and C selected (index 2),
                    // removing C leaves A B, and inserting at 1 gives A C B.
                    meshList.Items.RemoveAt(meshList.SelectedIndex);
                    newIndex = oldIndex - 1;
                    meshList.Items.Insert(newIndex, item);
                    // The collection swap uses the same two positions as the list-box move, so
                    // entry i of the list and resource i of currentMeshes keep matching.
                    Globals.swapResources(currentMeshes, oldIndex, newIndex);
                    // Removing the entry drops its selection, so it is reselected at its new
                    // place; this keeps repeated clicks moving the same entry.
                    meshList.SelectedIndex = newIndex;

                    // Set only when an entry actually moved; a click on the first entry or with
                    // nothing selected leaves the flag alone.
                    modified = true;
                }
            }
            else if(resTab.SelectedTab == Mat)
            {
                // Same steps as the mesh branch, applied to matList and currentMaterials.
                if(matList.SelectedIndex > 0)
                {
                    oldIndex = matList.SelectedIndex;
                    item = (string)matList.Items[matList.SelectedIndex];
                    matList.Items.RemoveAt(matList.SelectedIndex);
                    newIndex = oldIndex - 1;
                    matList.Items.Insert(newIndex, item);
                    Globals.swapResources(currentMaterials, oldIndex, newIndex);
                    matList.SelectedIndex = newIndex;

                    modified = true;
                }
            }
            else if(resTab.SelectedTab == Tex)
            {
                // Same steps for texList and currentTextures.
                if(texList.SelectedIndex > 0)
                {
                    oldIndex = texList.SelectedIndex;
                    item = (string)texList.Items[texList.SelectedIndex];
                    texList.Items.RemoveAt(texList.SelectedIndex);
                    newIndex = oldIndex - 1;
                    texList.Items.Insert(newIndex, item);
                    Globals.swapResources(currentTextures, oldIndex, newIndex);
                    texList.SelectedIndex = newIndex;

                    modified = true;
                }
            }
            else if(resTab.SelectedTab == Col)
            {
                // Same steps for colList and currentBodies.
                if(colList.SelectedIndex > 0)
                {
                    oldIndex = colList.SelectedIndex;
                    item = (string)colList.Items[colList.SelectedIndex];
                    colList.Items.RemoveAt(colList.SelectedIndex);
                    newIndex = oldIndex - 1;
                    colList.Items.Insert(newIndex, item);
                    Globals.swapResources(currentBodies, oldIndex, newIndex);
                    colList.SelectedIndex = newIndex;

                    modified = true;
                }
            }
            else if(resTab.SelectedTab == Skel)
            {
                // Same steps for skelList and currentSkeletons.
                if(skelList.SelectedIndex > 0)
                {
                    oldIndex = skelList.SelectedIndex;
                    item = (string)skelList.Items[skelList.SelectedIndex];
                    skelList.Items.RemoveAt(skelList.SelectedIndex);
                    newIndex = oldIndex - 1;
                    skelList.Items.Insert(newIndex, item);
                    Globals.swapResources(currentSkeletons, oldIndex, newIndex);
                    skelList.SelectedIndex = newIndex;

                    modified = true;
                }
            }
            else if(resTab.SelectedTab == Shader)
            {
                // Same steps for shaderList and currentShaders.
                if(shaderList.SelectedIndex > 0)
                {
                    oldIndex = shaderList.SelectedIndex;
                    item = (string)shaderList.Items[shaderList.SelectedIndex];
                    shaderList.Items.RemoveAt(shaderList.SelectedIndex);
                    newIndex = oldIndex - 1;
                    shaderList.Items.Insert(newIndex, item);
                    Globals.swapResources(currentShaders, oldIndex, newIndex);
                    shaderList.SelectedIndex = newIndex;

                    modified = true;
                }
            }
        }

        /// <summary>
        /// Moves the selected entry of the active tab's list one place down, mirroring the move
        /// with Globals.swapResources on the matching collection at the same two indices and
        /// reselecting the entry.
        /// </summary>
        private unsafe void moveResDown_Click(object sender, System.EventArgs e)
        {
            int oldIndex, newIndex, lastIndex;
            string item;

            if(resTab.SelectedTab == Mesh)
            {
                // No selection (-1) is rejected first, so the bounds test below only sees a real
                // index.
                if(meshList.SelectedIndex >= 0)
                {
                    // The last entry cannot move down: with 5 entries lastIndex is 4, so an entry
                    // at 4 stays put and one at 3 moves to 4.
                    lastIndex = meshList.Items.Count - 1;
                    if(meshList.SelectedIndex < lastIndex)
                    {
                        oldIndex = meshList.SelectedIndex;
                        item = (string)meshList.Items[meshList.SelectedIndex];
                        // After removal the following entries shift up by one, so inserting at
                        // oldIndex + 1 puts the entry just after its former neighbour: A B C with
                        // A selected becomes B A C.
                        meshList.Items.RemoveAt(meshList.SelectedIndex);
                        newIndex = oldIndex + 1;
                        meshList.Items.Insert(newIndex, item);
                        // Called with the pair (oldIndex, oldIndex + 1), the same positions as the
                        // list-box move, so the collection order follows the list order.
                        Globals.swapResources(currentMeshes, oldIndex, newIndex);
                        meshList.SelectedIndex = newIndex;

                        // Only set when a move happened; the last entry or no selection changes
                        // nothing.
                        modified = true;
                    }
                }
            }
            else if(resTab.SelectedTab == Mat)
            {
                // Same steps as the mesh branch, for matList and currentMaterials.
                if(matList.SelectedIndex >= 0)
                {
                    lastIndex = matList.Items.Count - 1;
                    if(matList.SelectedIndex < lastIndex)
                    {
                        oldIndex = matList.SelectedIndex;
                        item = (string)matList.Items[matList.SelectedIndex];
                        matList.Items.RemoveAt(matList.SelectedIndex);
                        newIndex = oldIndex + 1;
                        matList.Items.Insert(newIndex, item);
                        Globals.swapResources(currentMaterials, oldIndex, newIndex);
                        matList.SelectedIndex = newIndex;

                        modified = true;
                    }
                }
            }
            else if(resTab.SelectedTab == Tex)
            {
                // Same steps for texList and currentTextures.
                if(texList.SelectedIndex >= 0)
                {
                    lastIndex = texList.Items.Count - 1;
                    if(texList.SelectedIndex < lastIndex)
                    {
                        oldIndex = texList.SelectedIndex;
                        item = (string)texList.Items[texList.SelectedIndex];
                        texList.Items.RemoveAt(texList.SelectedIndex);
                        newIndex = oldIndex + 1;
                        texList.Items.Insert(newIndex, item);
                        Globals.swapResources(currentTextures, oldIndex, newIndex);
                        texList.SelectedIndex = newIndex;

                        modified = true;
                    }
                }
            }
            else if(resTab.SelectedTab == Col)
            {
                // Same steps for colList and currentBodies.
                if(colList.SelectedIndex >= 0)
                {
                    lastIndex = colList.Items.Count - 1;
                    if(colList.SelectedIndex < lastIndex)
                    {
                        oldIndex = colList.SelectedIndex;
                        item = (string)colList.Items[colList.SelectedIndex];
                        colList.Items.RemoveAt(colList.SelectedIndex);
                        newIndex = oldIndex + 1;
                        colList.Items.Insert(newIndex, item);
                        Globals.swapResources(currentBodies, oldIndex, newIndex);
                        colList.SelectedIndex = newIndex;

                        modified = true;
                    }
                }
            }
            else if(resTab.SelectedTab == Skel)
            {
                // Same steps for skelList and currentSkeletons.
                if(skelList.SelectedIndex >= 0)
                {
                    lastIndex = skelList.Items.Count - 1;
                    if(skelList.SelectedIndex < lastIndex)
                    {
                        oldIndex = skelList.SelectedIndex;
                        item = (string)skelList.Items[skelList.SelectedIndex];
                        skelList.Items.RemoveAt(skelList.SelectedIndex);
                        newIndex = oldIndex + 1;
                        skelList.Items.Insert(newIndex, item);
                        Globals.swapResources(currentSkeletons, oldIndex, newIndex);
                        skelList.SelectedIndex = newIndex;

                        modified = true;
                    }
                }
            }
            else if(resTab.SelectedTab == Shader)
            {
                // Same steps for shaderList and currentShaders.
                if(shaderList.SelectedIndex >= 0)
                {
                    lastIndex = shaderList.Items.Count - 1;
                    if(shaderList.SelectedIndex < lastIndex)
                    {
                        oldIndex = shaderList.SelectedIndex;
                        item = (string)shaderList.Items[shaderList.SelectedIndex];
                        shaderList.Items.RemoveAt(shaderList.SelectedIndex);
                        newIndex = oldIndex + 1;
                        shaderList.Items.Insert(newIndex, item);
                        Globals.swapResources(currentShaders, oldIndex, newIndex);
                        shaderList.SelectedIndex = newIndex;

                        modified = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the active tab's list by name with a bubble sort, swapping neighbours whose names
        /// compare out of order and mirroring each swap in the matching collection, so the
        /// resources end in the same order as the names.
        /// </summary>
        private unsafe void sortBtn_Click(object sender, System.EventArgs e)
        {
            int pass, index;
            bool swapped;
            string item;

            if(resTab.SelectedTab == Mesh)
            {
                // pass counts full sweeps over the list; sorting stops on the first sweep with no
                // swap or after 1000 sweeps, whichever comes first.
                pass = 0;
                do
                {
                    // The cap of 1000 sweeps bounds the loop; a list that needs more sweeps than
                    // that is left in the order reached so far.
                    if(pass >= 1000)
                        break;
                    swapped = false;
                    index = 0;
                    // Lists of 0 or 1 entries skip the sweep, since the inner do-while would
                    // otherwise read index + 1 past the end.
                    if(0 < meshList.Items.Count - 1)
                    {
                        do
                        {
                            item = (string)meshList.Items[index];
                            // string.CompareTo orders by the current culture; a result above zero
                            // means the left name sorts after its neighbour. Trace for b a c:
                            // sweep 0 swaps at index 0 giving a b c, sweep 1 finds no swap and the
                            // loop ends.
                            if(item.CompareTo((string)meshList.Items[index + 1]) > 0)
                            {
                                // Removing at index and inserting at index + 1 swaps the item with
                                // its right-hand neighbour. Globals.swapResources receives the same
                                // pair, so each list-box step is matched by a call with the same
                                // positions.
                                meshList.Items.RemoveAt(index);
                                meshList.Items.Insert(index + 1, item);
                                Globals.swapResources(currentMeshes, index, index + 1);
                                swapped = true;
                            }
                            // index moves on after a swap too, so the swapped entry is compared
                            // again at index + 1 and a large name can travel to the end in one
                            // sweep.
                            index = index + 1;
                        }
                        while(index < meshList.Items.Count - 1);
                    }
                    pass = pass + 1;
                }
                while(swapped);
                // Set after any sort, even when the list was already in order and nothing moved.
                modified = true;
            }
            else if(resTab.SelectedTab == Mat)
            {
                // Same sort as the mesh branch, for matList and currentMaterials.
                pass = 0;
                do
                {
                    if(pass >= 1000)
                        break;
                    swapped = false;
                    index = 0;
                    if(0 < matList.Items.Count - 1)
                    {
                        do
                        {
                            item = (string)matList.Items[index];
                            if(item.CompareTo((string)matList.Items[index + 1]) > 0)
                            {
                                matList.Items.RemoveAt(index);
                                matList.Items.Insert(index + 1, item);
                                Globals.swapResources(currentMaterials, index, index + 1);
                                swapped = true;
                            }
                            index = index + 1;
                        }
                        while(index < matList.Items.Count - 1);
                    }
                    pass = pass + 1;
                }
                while(swapped);
                modified = true;
            }
            else if(resTab.SelectedTab == Tex)
            {
                // Same sort for texList and currentTextures.
                pass = 0;
                do
                {
                    if(pass >= 1000)
                        break;
                    swapped = false;
                    index = 0;
                    if(0 < texList.Items.Count - 1)
                    {
                        do
                        {
                            item = (string)texList.Items[index];
                            if(item.CompareTo((string)texList.Items[index + 1]) > 0)
                            {
                                texList.Items.RemoveAt(index);
                                texList.Items.Insert(index + 1, item);
                                Globals.swapResources(currentTextures, index, index + 1);
                                swapped = true;
                            }
                            index = index + 1;
                        }
                        while(index < texList.Items.Count - 1);
                    }
                    pass = pass + 1;
                }
                while(swapped);
                modified = true;
            }
            else if(resTab.SelectedTab == Col)
            {
                // Same sort for colList and currentBodies.
                pass = 0;
                do
                {
                    if(pass >= 1000)
                        break;
                    swapped = false;
                    index = 0;
                    if(0 < colList.Items.Count - 1)
                    {
                        do
                        {
                            item = (string)colList.Items[index];
                            if(item.CompareTo((string)colList.Items[index + 1]) > 0)
                            {
                                colList.Items.RemoveAt(index);
                                colList.Items.Insert(index + 1, item);
                                Globals.swapResources(currentBodies, index, index + 1);
                                swapped = true;
                            }
                            index = index + 1;
                        }
                        while(index < colList.Items.Count - 1);
                    }
                    pass = pass + 1;
                }
                while(swapped);
                modified = true;
            }
            else if(resTab.SelectedTab == Skel)
            {
                // Same sort for skelList and currentSkeletons, written as a while loop: the cap is
                // checked before each sweep and a sweep without swaps ends it, the same limits as
                // the do-while branches.
                pass = 0;
                while(pass < 1000)
                {
                    swapped = false;
                    index = 0;
                    if(0 < skelList.Items.Count - 1)
                    {
                        do
                        {
                            item = (string)skelList.Items[index];
                            if(item.CompareTo((string)skelList.Items[index + 1]) > 0)
                            {
                                skelList.Items.RemoveAt(index);
                                skelList.Items.Insert(index + 1, item);
                                Globals.swapResources(currentSkeletons, index, index + 1);
                                swapped = true;
                            }
                            index = index + 1;
                        }
                        while(index < skelList.Items.Count - 1);
                    }
                    pass = pass + 1;

                    if(!swapped)
                        break;
                }
                modified = true;
            }
            else if(resTab.SelectedTab == Shader)
            {
                // Same sort and loop form as the skeleton branch, for shaderList and
                // currentShaders.
                pass = 0;
                while(pass < 1000)
                {
                    swapped = false;
                    index = 0;
                    if(0 < shaderList.Items.Count - 1)
                    {
                        do
                        {
                            item = (string)shaderList.Items[index];
                            if(item.CompareTo((string)shaderList.Items[index + 1]) > 0)
                            {
                                shaderList.Items.RemoveAt(index);
                                shaderList.Items.Insert(index + 1, item);
                                Globals.swapResources(currentShaders, index, index + 1);
                                swapped = true;
                            }
                            index = index + 1;
                        }
                        while(index < shaderList.Items.Count - 1);
                    }
                    pass = pass + 1;

                    if(!swapped)
                        break;
                }
                modified = true;
            }
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Passing false marks the check as user-requested, so an up-to-date result is reported
            // with a message box.
            updateCheck(false);
        }

        /// <summary>
        /// Compares a local version number with a remote one and offers to open a web page when the
        /// remote one is higher; automatic controls only whether an up-to-date result is announced.
        /// </summary>
        private unsafe void updateCheck(bool automatic)
        {
            try
            {
                // Stores today's date as text under the LastUpdate value in HKEY_LOCAL_MACHINE;
                // any exception, such as a write that is not permitted, is ignored and the check
                // continues.
                Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRFEdit", "LastUpdate", System.DateTime.Today.ToString());
            }
            catch(System.Exception)
            {
            }

            // 999 is kept when the local file is missing, empty or not a whole number, so the
            // remote number must then be above 999 to offer an update.
            int localVersion = 999;
            try
            {
                using System.IO.StreamReader localReader = new System.IO.StreamReader(new System.String(_appDir) + "/editorData/Version.txt");
                // Only the first line is read and parsed with Convert.ToInt32; a parse failure is
                // caught and leaves 999.
                if(!localReader.EndOfStream)
                    localVersion = System.Convert.ToInt32(localReader.ReadLine());
            }
            catch(System.Exception)
            {
            }

            // Any failure in fetching or parsing the remote number, or in starting the browser
            // process, is swallowed, so the user sees nothing.
            try
            {
                using System.Net.WebClient webClient = new System.Net.WebClient();
                using System.IO.StreamReader remoteReader = new System.IO.StreamReader(webClient.OpenRead("http://updates.example/mnb/Version.txt"));

                // An empty remote reply ends the check with no message, even for a user-requested
                // check.
                if(remoteReader.EndOfStream)
                    return;

                // Equal numbers count as up to date: local 13 and remote 13 gives no offer, while
                // local 12 and remote 13 reaches the prompt.
                if(localVersion >= System.Convert.ToInt32(remoteReader.ReadLine()))
                {
                    if(!automatic)
                        System.Windows.Forms.MessageBox.Show("Your version of BRFEdit is up to date");

                    return;
                }
                else
                {
                    // The prompt appears for automatic checks too; only the up-to-date message
                    // depends on automatic.
                    if(System.Windows.Forms.MessageBox.Show("A new version of BRFEdit is available for download, would you like to update now?", "Update", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process.StartInfo = new System.Diagnostics.ProcessStartInfo("http://forums.taleworlds.net/index.php/topic,8771.0.html");
                        process.Start();
                    }
                }
            }
            catch(System.Exception)
            {
            }
        }

        /// <summary>
        /// Applies the stored background colour to the render control and to the render context.
        /// </summary>
        private unsafe void updateUI()
        {
            // The colour is kept as one packed ARGB int.
            render.BackColor = System.Drawing.Color.FromArgb(settings->bgCol);

            // The three channels are converted to floats in 0..1, for example R = 255 gives 1.0
            // and R = 0 gives 0.0, and kept in backR, backG and backB.
            backR = (float)(render.BackColor.R / 255d);
            backG = (float)(render.BackColor.G / 255d);
            backB = (float)(render.BackColor.B / 255d);

            // The context receives the channels scaled back to 0..255 integers; alpha from the
            // packed value is not passed on.
            renderContext->backRed = (int)(backR * 255d);
            renderContext->backGreen = (int)(backG * 255d);
            renderContext->backBlue = (int)(backB * 255d);
        }

        private void animationTree_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Only sets the flag; nothing in this method clears it.
            collapsing = true;
        }

        private void rotateToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Opens a new, modeless ScaleForm that is given this form.
            new ScaleForm(this).Show();
        }

        private void translateToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Opens the same kind of ScaleForm as the rotate item.
            new ScaleForm(this).Show();
        }

        private void paintMeshToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The menu item and paintMode are kept in the same check state.
            paintMode.Checked = paintMeshToolStripMenuItem.Checked;

            // The handler is called directly, so it runs on each menu click even when Checked did
            // not change.
            paintMode_CheckedChanged(sender, e);
        }

        private void showReachToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // A closed form is disposed and cannot be shown again, so a fresh ValueForm replaces
            // it.
            if(valForm.IsDisposed)
                valForm = new ValueForm();

            if(showReachToolStripMenuItem.Checked)
            {
                if(!valForm.Visible)
                    valForm.Show();

                // Selecting the whole text lets the user type a new value straight over the old
                // one.
                valForm.valueBox.Select(0, valForm.valueBox.Text.Length);
            }
            else
                valForm.Hide();
        }

        private void updateOwnMatList()
        {
        }

        private void renderKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Globals.shiftDown follows the Shift modifier on each key event of the render
            // control; releasing Shift raises KeyUp with Shift false and clears it.
            Globals.shiftDown = e.Shift;
        }

        private void renderKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            Globals.shiftDown = e.Shift;
        }

        /// <summary>
        /// For whichever item was clicked, the byte written is 0 when its Checked reads true here
        /// and 1 when it reads false. Only the colour option also calls Globals.updateRenderer. The
        /// scene is redrawn after any click, including items not handled here.
        /// </summary>
        private unsafe void renderContextSelect(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            if(e.ClickedItem == colourContextOption)
            {
                renderContext->colour = (byte)(colourContextOption.Checked ? 0 : 1);
                Globals.updateRenderer(renderContext);
            }

            if(e.ClickedItem == lightingContextOption)
            {
                renderContext->lighting = (byte)(lightingContextOption.Checked ? 0 : 1);
            }

            if(e.ClickedItem == wireframeContextOption)
            {
                renderContext->wireframe = (byte)(wireframeContextOption.Checked ? 0 : 1);
            }

            if(e.ClickedItem == texturingContextOption)
            {
                renderContext->texturing = (byte)(texturingContextOption.Checked ? 0 : 1);
            }

            // Runs after every click, whichever item it was.
            renderScene(false);
        }

        private unsafe void animTimeChanged(object sender, System.EventArgs e)
        {
            // Skipped only while the play button is shown and checked and the slider's Maximum is
            // above 50; for example, with Maximum 120 during playback the frame is left untouched,
            // while with Maximum 40 the update still runs.
            if(!play_btn.Visible || !play_btn.Checked || animTime.Maximum <= 50)
            {
                // The context stores a zero-based frame while the slider is one-based, so Value 1
                // stores 0. The skeleton is still animated at the unadjusted Value.
                renderContext->frame = animTime.Value - 1;

                // selectedSkeleton() and currentAnimSet choose what is posed at this frame.
                renderContext->animateSkeleton(animTime.Value, selectedSkeleton(), currentAnimSet);

                // The scene is redrawn after the frame and pose change.
                renderScene(false);
            }
        }

        /// <summary>
        /// Disabling moves Globals.shaderEffect into savedEffect and clears shaderEffect. Enabling
        /// copies savedEffect back only when shaderEffect is still null, so a non-null shaderEffect
        /// is kept as it is.
        /// </summary>
        private unsafe void toggleShaders(object sender, System.EventArgs e)
        {
            Globals.shadersOn = toggleShadersToolStripMenuItem.Checked;

            if(Globals.shadersOn)
            {
                if(Globals.shaderEffect == null)
                    Globals.shaderEffect = Globals.savedEffect;
            }
            else
            {
                Globals.savedEffect = Globals.shaderEffect;
                Globals.shaderEffect = null;
            }

            // Called in both branches, so the renderer sees the new shader state whether shaders
            // were turned on or off.
            Globals.updateRenderer(renderContext);
        }

        /// <summary>
        /// _axisFlipped and the render context's flippedAxis are set from the same check state, so
        /// the form and the context agree.
        /// </summary>
        private unsafe void flipAxisChk_CheckedChanged(object sender, System.EventArgs e)
        {
            _axisFlipped = flipAxisChk.Checked;
            renderContext->flippedAxis = flipAxisChk.Checked;
        }

        /// <summary>
        /// Releases the form's components when disposing is true; base.Dispose always runs with the
        /// same flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                try
                {
                    // Placed in a try so that an exception here still lets the finally block run
                    // base.Dispose.
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
