using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	public partial class Form1
	{
		/// <summary>Names c after its field, places it in parent and returns it.</summary>
		private static T place<T>(Control parent, T c, string name, int x, int y, int w, int h, string text = null) where T : Control
		{
			c.Name = name;
			c.Location = new Point(x, y);
			c.Size = new Size(w, h);
			if (text != null)
			{
				c.Text = text;
			}
			parent.Controls.Add(c);
			return c;
		}

		private static ToolStripMenuItem menuItem(ToolStripMenuItem parent, string text, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
			parent.DropDownItems.Add(item);
			return item;
		}

		private static Label label(Control parent, int x, int y, string text)
		{
			return place(parent, new Label(), "", x, y + 3, 55, 15, text);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.SuspendLayout();
			this.Text = "BRF Edit";
			this.ClientSize = new Size(1000, 700);
			this.AllowDrop = true;

			// Menus and tool bar
			this.menuStrip1 = new MenuStrip();
			this.fileToolStripMenuItem = new ToolStripMenuItem("&File");
			this.moduleToolStripMenuItem = new ToolStripMenuItem("&Module");
			this.meshToolStripMenuItem = new ToolStripMenuItem("M&esh");
			this.skeletonToolStripMenuItem = new ToolStripMenuItem("S&keleton");
			this.viewToolStripMenuItem = new ToolStripMenuItem("&View");
			this.helpToolStripMenuItem = new ToolStripMenuItem("&Help");
			this.menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, moduleToolStripMenuItem, meshToolStripMenuItem, skeletonToolStripMenuItem, viewToolStripMenuItem, helpToolStripMenuItem });
			this.newToolStripMenuItem = menuItem(fileToolStripMenuItem, "&New", new_btn_Click);
			this.openToolStripMenuItem = menuItem(fileToolStripMenuItem, "&Open...", open_Click);
			this.saveToolStripMenuItem = menuItem(fileToolStripMenuItem, "&Save", save_btn_Click);
			this.importToolStripMenuItem = menuItem(fileToolStripMenuItem, "&Import...", import_Click);
			this.exportToolStripMenuItem = menuItem(fileToolStripMenuItem, "&Export...", export_Click);
			this.fileToolStripMenuItem.DropDownItems.Add(this.toolStripSeparator1 = new ToolStripSeparator());
			this.exitToolStripMenuItem = menuItem(fileToolStripMenuItem, "E&xit", exitToolStripMenuItem_Click);
			this.settingsToolStripMenuItem1 = menuItem(moduleToolStripMenuItem, "&Settings...", settingsToolStripMenuItem1_Click);
			this.manageResourcesToolStripMenuItem = menuItem(moduleToolStripMenuItem, "&Manage Resources", manageResourcesToolStripMenuItem_Click);
			this.scaleUpToolStripMenuItem = menuItem(meshToolStripMenuItem, "&Scale...", scaleUpMesh);
			this.rotateToolStripMenuItem = menuItem(meshToolStripMenuItem, "&Rotate...", rotateToolStripMenuItem_Click);
			this.translateToolStripMenuItem = menuItem(meshToolStripMenuItem, "&Translate...", translateToolStripMenuItem_Click);
			this.paintMeshToolStripMenuItem = menuItem(meshToolStripMenuItem, "&Paint Mesh", paintMeshToolStripMenuItem_Click);
			this.paintMeshToolStripMenuItem.CheckOnClick = true;
			this.showReachToolStripMenuItem = menuItem(meshToolStripMenuItem, "Show &Reach", showReachToolStripMenuItem_Click);
			this.showReachToolStripMenuItem.CheckOnClick = true;
			this.toggleShadersToolStripMenuItem = menuItem(viewToolStripMenuItem, "Toggle &Shaders", toggleShaders);
			this.toggleShadersToolStripMenuItem.CheckOnClick = true;
			this.toggleShadersToolStripMenuItem.Checked = true;
			menuItem(viewToolStripMenuItem, "&Python Console", (s, e) => new PythonConsole().Show());
			this.checkForUpdatesToolStripMenuItem = menuItem(helpToolStripMenuItem, "Check for &Updates", checkForUpdatesToolStripMenuItem_Click);
			this.aboutToolStripMenuItem = menuItem(helpToolStripMenuItem, "&About", aboutToolStripMenuItem_Click);

			this.toolStrip1 = new ToolStrip();
			this.load_btn = new ToolStripButton("Open", null, open_Click);
			this.save_btn = new ToolStripButton("Save", null, save_btn_Click);
			this.import_btn = new ToolStripButton("Import", null, import_Click);
			this.export_obj_btn = new ToolStripButton("Export", null, export_Click);
			this.toolStrip1.Items.AddRange(new ToolStripItem[] { load_btn, save_btn, import_btn, export_obj_btn });

			// Resource tabs and list tools
			this.resTab = place(this, new TabControl(), "resTab", 0, 52, 240, 560);
			this.resTab.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.resTab.Multiline = true;
			ListBox[] lists = new ListBox[6];
			TabPage[] pages = new TabPage[6];
			string[] titles = { "Meshes", "Materials", "Textures", "Collision", "Skeletons", "Shaders" };
			for (int i = 0; i < 6; i++)
			{
				pages[i] = new TabPage(titles[i]);
				this.resTab.TabPages.Add(pages[i]);
				lists[i] = new ListBox();
				lists[i].Dock = DockStyle.Fill;
				lists[i].IntegralHeight = false;
				lists[i].SelectedIndexChanged += meshList_SelectedIndexChanged;
				pages[i].Controls.Add(lists[i]);
			}
			this.Mesh = pages[0];
			this.Mat = pages[1];
			this.Tex = pages[2];
			this.Col = pages[3];
			this.Skel = pages[4];
			this.Shader = pages[5];
			this.meshList = lists[0];
			this.meshList.SelectionMode = SelectionMode.MultiExtended;
			this.matList = lists[1];
			this.texList = lists[2];
			this.colList = lists[3];
			this.skelList = lists[4];
			this.shaderList = lists[5];
			this.add_btn = place(this, new Button(), "add_btn", 4, 616, 50, 23, "Add");
			this.moveResUp = place(this, new Button(), "moveResUp", 58, 616, 50, 23, "Up");
			this.moveResDown = place(this, new Button(), "moveResDown", 112, 616, 50, 23, "Down");
			this.sortBtn = place(this, new Button(), "sortBtn", 166, 616, 50, 23, "Sort");
			foreach (Control c in new Control[] { add_btn, moveResUp, moveResDown, sortBtn })
			{
				c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}
			this.add_btn.Click += add_btn_Click;
			this.moveResUp.Click += moveResUp_Click;
			this.moveResDown.Click += moveResDown_Click;
			this.sortBtn.Click += sortBtn_Click;

			// Mesh panel: fields on page1, its material on page2
			this.meshProps = place(this, new Panel(), "meshProps", 242, 58, 186, 560);
			this.meshSubTabs = place(meshProps, new TabControl(), "meshSubTabs", 0, 0, 186, 560);
			this.meshSubTabs.Dock = DockStyle.Fill;
			this.page1 = new TabPage("Mesh");
			this.page2 = new TabPage("Material");
			this.meshSubTabs.TabPages.Add(page1);
			this.meshSubTabs.TabPages.Add(page2);
			label(page1, 4, 8, "Name");
			this.nameBox = place(page1, new TextBox(), "nameBox", 60, 8, 112, 20);
			label(page1, 4, 34, "Material");
			this.materialBox = place(page1, new ComboBox(), "materialBox", 60, 34, 112, 21);
			label(page1, 4, 60, "Flags");
			this.meshFlags = place(page1, new TextBox(), "meshFlags", 60, 60, 112, 20);
			this.vertAnim = place(page1, new CheckBox(), "vertAnim", 8, 86, 160, 20, "Vertex animation");
			this.skelAnim = place(page1, new CheckBox(), "skelAnim", 8, 108, 160, 20, "Rigged");
			this.vertAnim.Enabled = this.skelAnim.Enabled = false;
			this.set_btn = place(page1, new Button(), "set_btn", 110, 132, 62, 23, "Set");

			// Material panel, designed in MaterialPropertyList
			this.matPanel = new MaterialPropertyList().matPanel;
			this.matName = (TextBox)matPanel.Controls["matName"];
			this.matFlags = (TextBox)matPanel.Controls["matFlags"];
			this.matShader = (ComboBox)matPanel.Controls["matShader"];
			this.matDiffuse = (ComboBox)matPanel.Controls["matDiffuse"];
			this.matDiffuse2 = (TextBox)matPanel.Controls["matDiffuse2"];
			this.matBump = (TextBox)matPanel.Controls["matBump"];
			this.matEnviro = (TextBox)matPanel.Controls["matEnviro"];
			this.matSpec = (TextBox)matPanel.Controls["matSpec"];
			this.matR = (TextBox)matPanel.Controls["matR"];
			this.matG = (TextBox)matPanel.Controls["matG"];
			this.matB = (TextBox)matPanel.Controls["matB"];
			this.matFlagList = (CheckedListBox)matPanel.Controls["matFlagList"];
			this.colourPickerBtn = (Button)matPanel.Controls["colourPickerBtn"];
			this.setMat = (Button)matPanel.Controls["setMat"];
			// The specular map takes the place of the hidden render order box.
			this.label38 = place(matPanel, new Label(), "label38", 0, 0, 0, 0, "Spec");
			this.label38.Bounds = matPanel.Controls["label34"].Bounds;
			this.matEnviro2 = place(matPanel, new TextBox(), "matEnviro2", 0, 0, 0, 0);
			this.matEnviro2.Bounds = matPanel.Controls["comboBox2"].Bounds;
			this.matFlags.TextChanged += setMatFlags;
			this.matFlagList.ItemCheck += matFlagsListClick;
			this.colourPickerBtn.Click += colourPickerBtn_Click;

			// Texture, collision, shader and skeleton panels
			this.texPanel = place(this, new Panel(), "texPanel", 242, 58, 186, 560);
			label(texPanel, 4, 8, "Name");
			this.texName = place(texPanel, new TextBox(), "texName", 60, 8, 112, 20);
			label(texPanel, 4, 34, "Flags");
			this.texFlags = place(texPanel, new TextBox(), "texFlags", 60, 34, 112, 20);
			this.setTex = place(texPanel, new Button(), "setTex", 110, 60, 62, 23, "Set");
			this.setTex.Click += setTex_Click;

			this.colPanel = place(this, new Panel(), "colPanel", 242, 58, 186, 560);
			label(colPanel, 4, 8, "Name");
			this.colName = place(colPanel, new TextBox(), "colName", 60, 8, 112, 20);
			this.set_col = place(colPanel, new Button(), "set_col", 110, 34, 62, 23, "Set");
			this.colObjList = place(colPanel, new ListBox(), "colObjList", 4, 62, 170, 300);

			this.shaderProps = place(this, new Panel(), "shaderProps", 242, 58, 186, 560);
			label(shaderProps, 4, 8, "Name");
			this.shaderName = place(shaderProps, new TextBox(), "shaderName", 60, 8, 112, 20);
			label(shaderProps, 4, 34, "Technique");
			this.shader1 = place(shaderProps, new TextBox(), "shader1", 60, 34, 112, 20);
			label(shaderProps, 4, 60, "Fallback");
			this.shader2 = place(shaderProps, new TextBox(), "shader2", 60, 60, 112, 20);
			label(shaderProps, 4, 86, "Requires");
			this.shaderFile = place(shaderProps, new TextBox(), "shaderFile", 60, 86, 112, 20);
			this.setShader = place(shaderProps, new Button(), "setShader", 110, 112, 62, 23, "Set");
			this.shaderGrid = place(shaderProps, new DataGridView(), "shaderGrid", 4, 140, 170, 200);
			this.typeCol = new DataGridViewTextBoxColumn { Name = "typeCol", HeaderText = "Map" };
			this.valCol = new DataGridViewTextBoxColumn { Name = "valCol", HeaderText = "Colour / Alpha op" };
			this.shaderGrid.Columns.AddRange(new DataGridViewColumn[] { typeCol, valCol });
			this.shaderGrid.AllowUserToAddRows = false;
			this.shaderGrid.ReadOnly = true;
			this.shaderGrid.RowHeadersVisible = false;
			this.shaderGrid.CellContentClick += shaderGrid_CellContentClick;

			this.skelPanel = place(this, new Panel(), "skelPanel", 242, 58, 186, 560);
			label(skelPanel, 4, 8, "Name");
			this.skelName = place(skelPanel, new TextBox(), "skelName", 60, 8, 112, 20);
			this.setSkel = place(skelPanel, new Button(), "setSkel", 110, 34, 62, 23, "Set");
			this.boneList = place(skelPanel, new ListBox(), "boneList", 4, 62, 170, 180);
			this.boneList.IntegralHeight = false;
			label(skelPanel, 4, 248, "Parent");
			this.boneParent = place(skelPanel, new TextBox(), "boneParent", 60, 248, 112, 20);
			this.boneParent.ReadOnly = true;
			label(skelPanel, 4, 274, "Position");
			this.bonePositionX = place(skelPanel, new TextBox(), "bonePositionX", 4, 296, 54, 20);
			this.bonePositionY = place(skelPanel, new TextBox(), "bonePositionY", 62, 296, 54, 20);
			this.bonePositionZ = place(skelPanel, new TextBox(), "bonePositionZ", 120, 296, 54, 20);
			label(skelPanel, 4, 322, "Rotation");
			this.selectedRotAxis = place(skelPanel, new ComboBox(), "selectedRotAxis", 60, 322, 50, 21);
			this.selectedRotAxis.DropDownStyle = ComboBoxStyle.DropDownList;
			this.selectedRotAxis.Items.AddRange(new object[] { "X", "Y", "Z" });
			this.selectedRotAxis.SelectedIndex = 0;
			this.boneRotation = place(skelPanel, new TextBox(), "boneRotation", 114, 322, 58, 20);
			this.boneRotationBar = place(skelPanel, new HScrollBar(), "boneRotationBar", 4, 350, 170, 17);
			this.boneRotationBar.Maximum = 180;
			this.boneRotationBar.LargeChange = 1;
			this.animationTree = place(skelPanel, new TreeView(), "animationTree", 4, 374, 170, 150);
			this.boneList.SelectedIndexChanged += boneList_SelectedIndexChanged;
			this.selectedRotAxis.SelectedIndexChanged += selectedRotAxis_SelectedIndexChanged;
			this.boneRotation.KeyUp += setBoneRotation;
			this.boneRotationBar.Scroll += boneRotationBar_Scroll;
			this.animationTree.BeforeCollapse += animationTree_BeforeCollapse;

			foreach (Button b in new Button[] { set_btn, setMat, setShader, set_col, setSkel })
			{
				b.Click += set_btn_Click;
			}
			foreach (TextBox t in new TextBox[] { nameBox, meshFlags, matName, matFlags, matDiffuse2, matBump, matEnviro, matEnviro2, matSpec, matR, matG, matB, texName, texFlags, colName, shaderName, shader1, shader2, shaderFile, skelName })
			{
				t.KeyDown += setKeyDown;
			}

			// Render panel, its bars and the playback row
			this.render = place(this, new Panel(), "render", 460, 58, 492, 515);
			this.render.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.render.BorderStyle = BorderStyle.FixedSingle;
			this.render.Cursor = Cursors.NoMove2D;
			this.render.MouseDown += mouseBtnDown;
			this.render.MouseUp += mouseBtnUp;
			this.render.MouseMove += renderMouseMove;
			this.renderContextMenu = new ContextMenuStrip(this.components);
			this.colourContextOption = new ToolStripMenuItem("Colour");
			this.lightingContextOption = new ToolStripMenuItem("Lighting");
			this.wireframeContextOption = new ToolStripMenuItem("Wireframe");
			this.texturingContextOption = new ToolStripMenuItem("Texturing");
			foreach (ToolStripMenuItem item in new ToolStripMenuItem[] { colourContextOption, lightingContextOption, wireframeContextOption, texturingContextOption })
			{
				item.Checked = true;
				item.CheckOnClick = true;
				this.renderContextMenu.Items.Add(item);
			}
			this.renderContextMenu.ItemClicked += renderContextSelect;
			this.render.ContextMenuStrip = this.renderContextMenu;
			this.vScrollBar1 = place(this, new VScrollBar(), "vScrollBar1", 956, 58, 17, 515);
			this.vScrollBar1.Maximum = 200;
			this.vScrollBar1.Value = 100;
			this.vScrollBar2 = place(this, new VScrollBar(), "vScrollBar2", 976, 58, 17, 515);
			this.vScrollBar2.Minimum = 1;
			this.vScrollBar2.Maximum = 100;
			this.vScrollBar2.Value = 10;
			foreach (Control c in new Control[] { vScrollBar1, vScrollBar2 })
			{
				c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			}
			this.vScrollBar1.Scroll += vScrollBar1_Scroll;
			this.vScrollBar1.KeyDown += renderKeyDown;
			this.vScrollBar1.KeyUp += renderKeyUp;
			this.vScrollBar2.ValueChanged += ScrollValChanged;
			this.animSelection = place(this, new PictureBox(), "animSelection", 492, 576, 0, 4);
			this.animSelection.BackColor = Color.Red;
			this.animTime = place(this, new HScrollBar(), "animTime", 460, 581, 492, 17);
			this.animTime.LargeChange = 1;
			this.play_btn = place(this, new CheckBox(), "play_btn", 460, 601, 60, 23, "Play");
			this.play_btn.Appearance = Appearance.Button;
			this.frameNum = place(this, new Label(), "frameNum", 528, 605, 230, 15);
			this.polyCount = place(this, new Label(), "polyCount", 760, 605, 190, 15);
			foreach (Control c in new Control[] { animSelection, animTime, play_btn, frameNum, polyCount })
			{
				c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}
			this.animTime.Anchor |= AnchorStyles.Right;
			this.animTime.Scroll += animTime_Scroll;
			this.animTime.ValueChanged += animTimeChanged;
			this.play_btn.CheckedChanged += play_btn_CheckedChanged;
			this.timer = new Timer(this.components);
			this.timer.Interval = 200;
			this.timer.Tick += timer_Tick;

			// View and paint tools
			this.mainToolPanel = place(this, new Panel(), "mainToolPanel", 460, 628, 530, 70);
			this.multimesh = place(mainToolPanel, new CheckBox(), "multimesh", 0, 0, 85, 20, "Multimesh");
			this.origin = place(mainToolPanel, new CheckBox(), "origin", 0, 22, 85, 20, "Origin");
			this.rotLock = place(mainToolPanel, new CheckBox(), "rotLock", 0, 44, 85, 20, "Lock Z");
			this.flipAxisChk = place(mainToolPanel, new CheckBox(), "flipAxisChk", 88, 0, 85, 20, "Flip axis");
			this.reset_btn = place(mainToolPanel, new Button(), "reset_btn", 88, 22, 60, 23, "Reset");
			this.refresh_btn = place(mainToolPanel, new Button(), "refresh_btn", 88, 46, 60, 23, "Refresh");
			this.flip_btn = place(mainToolPanel, new Button(), "flip_btn", 152, 22, 60, 23, "Flip");
			this.paintMode = place(mainToolPanel, new CheckBox(), "paintMode", 220, 0, 80, 20, "Paint");
			this.vertPaintColor = place(mainToolPanel, new PictureBox(), "vertPaintColor", 300, 2, 20, 16);
			this.vertPaintColor.BackColor = Color.White;
			this.vertPaintColor.BorderStyle = BorderStyle.FixedSingle;
			this.colorPick = place(mainToolPanel, new CheckBox(), "colorPick", 220, 22, 80, 20, "Pick");
			this.colorPick.Enabled = false;
			this.vertPaintMode = place(mainToolPanel, new ComboBox(), "vertPaintMode", 300, 22, 90, 21);
			this.vertPaintMode.Items.AddRange(new object[] { "Vertex", "Face" });
			this.vertPaintMode.Enabled = false;
			this.uv_btn = place(mainToolPanel, new Button(), "uv_btn", 220, 46, 60, 23, "UV");
			this.paintWeightBtn = place(mainToolPanel, new CheckBox(), "paintWeightBtn", 400, 0, 100, 20, "Paint weight");
			this.paintWeight = place(mainToolPanel, new TextBox(), "paintWeight", 400, 22, 50, 20, "0");
			this.paintWeightScrollBar = place(mainToolPanel, new HScrollBar(), "paintWeightScrollBar", 400, 46, 120, 17);
			this.paintWeightScrollBar.Maximum = 100;
			this.paintWeightScrollBar.LargeChange = 1;
			this.multimesh.CheckedChanged += multimesh_CheckedChanged;
			this.origin.CheckedChanged += origin_CheckedChanged;
			this.rotLock.CheckedChanged += rotLock_CheckedChanged;
			this.flipAxisChk.CheckedChanged += flipAxisChk_CheckedChanged;
			this.reset_btn.Click += reset_btn_Click;
			this.refresh_btn.Click += refresh_btn_Click;
			this.flip_btn.Click += flip_btn_Click;
			this.paintMode.CheckedChanged += paintMode_CheckedChanged;
			this.vertPaintColor.Click += vertPaintColor_Click;
			this.colorPick.CheckedChanged += colorPick_CheckedChanged;
			this.uv_btn.Click += uv_btn_Click;
			this.paintWeightBtn.CheckedChanged += paintWeightBtn_CheckedChanged;
			this.paintWeightScrollBar.Scroll += paintWeightScrollBar_Scroll;

			// Skeleton tools, in the same place
			this.skelToolPanel = place(this, new Panel(), "skelToolPanel", 460, 628, 530, 70);
			this.rotLock2 = place(skelToolPanel, new CheckBox(), "rotLock2", 0, 0, 85, 20, "Lock Z");
			this.delStartBtn = place(skelToolPanel, new Button(), "delStartBtn", 88, 0, 100, 23, "Selection Start");
			this.delEndBtn = place(skelToolPanel, new Button(), "delEndBtn", 192, 0, 100, 23, "Selection End");
			this.cropAnimationBtn = place(skelToolPanel, new Button(), "cropAnimationBtn", 296, 0, 120, 23, "Crop to Selection");
			this.scaleUp = place(skelToolPanel, new Button(), "scaleUp", 88, 28, 100, 23, "Scale Up");
			this.scaleDown = place(skelToolPanel, new Button(), "scaleDown", 192, 28, 100, 23, "Scale Down");
			this.rotLock2.CheckedChanged += rotLock2_CheckedChanged;
			this.delStartBtn.Click += delStartBtn_Click;
			this.delEndBtn.Click += delEndBtn_Click;
			this.cropAnimationBtn.Click += cropAnimationBtn_Click;
			this.scaleUp.Click += scaleUp_Click;
			this.scaleDown.Click += scaleDown_Click;
			foreach (Control c in new Control[] { mainToolPanel, skelToolPanel })
			{
				c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}

			// Dialogs
			this.toolTip = new ToolTip(this.components);
			this.colorDialog = new ColorDialog();
			this.openFileDialog = new OpenFileDialog { Filter = "BRF files (*.brf)|*.brf|All files|*.*" };
			this.saveFileDialog = new SaveFileDialog { Filter = "BRF files (*.brf)|*.brf", DefaultExt = "brf" };
			this.importFileDialog = new OpenFileDialog { Filter = "Importable files (*.brf;*.obj;*.smd)|*.brf;*.obj;*.smd|All files|*.*" };
			this.exportFileDialog = new SaveFileDialog { Filter = "OBJ or SMD files (*.obj;*.smd)|*.obj;*.smd" };

			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.resTab.SelectedIndexChanged += resTab_Change;
			this.Resize += onResized;
			this.FormClosing += onFormClosing;
			this.DragDrop += DropOntoForm;
			this.DragEnter += DragEnterForm;
			this.timer.Enabled = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
