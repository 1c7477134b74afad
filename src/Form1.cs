/*
 * Builds and starts the main editor window, a Windows Forms form that keeps raw pointers to a
 * render context, resource collections, an undo stack and a clipboard alongside the designer
 * controls. Both constructors run their steps in one order: initVariables, InitializeComponent,
 * initHeader, renderInit, then initEditor, with a LoadingForm showing progress. The constructor
 * that takes arguments then loads, searches or imports each argument and refreshes the interface.
 * If any step throws, the finally block disposes the base form, because the success flag is never
 * set. The pointer fields hold unmanaged memory, so the garbage collector neither tracks nor frees
 * them.
 */
namespace BRFEdit {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections.Generic;

	public unsafe partial class Form1 : System.Windows.Forms.Form {
		/// <summary>
		/// Set to null by initVariables, which both constructors call before renderInit.
		/// </summary>
		private RenderD3D9* renderContext;

		/// <summary>
		/// Not assigned in initVariables, so it keeps the field default of false.
		/// </summary>
		private bool _axisFlipped;

		/// <summary>
		/// This pointer and the other current* collection pointers below are not assigned in the
		/// shown code, so they hold null until other code sets them.
		/// </summary>
		private brf.ResourceCollection* currentResources;

		private brf.ResourceCollection* currentMeshes;

		private brf.ResourceCollection* currentMaterials;

		private brf.ResourceCollection* currentTextures;

		private brf.ResourceCollection* currentSkeletons;

		private brf.ResourceCollection* currentSkeletonAnimations;

		private brf.ResourceCollection* currentBodies;

		private brf.ResourceCollection* currentShaders;

		/// <summary>
		/// The only current* pointer that initVariables sets explicitly, to null.
		/// </summary>
		private brf.SkeletonAnim* currentAnimSet;

		private SkeletonMeshForm skelMeshForm;

		/// <summary>
		/// Designer container that DisposeComponents releases.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Must run first in both constructors: verString is set here, and the LoadingForm and
		/// initHeader's window title both use it next.
		/// </summary>
		public unsafe void initVariables() {
			currentAnimSet = null;
			renderContext = null;
			// Globals.newZeroed takes a byte count. Here it is 255 bytes; textures gets 200 bytes,
			// which as Int32* holds 50 ints (200 / 4).
			_appDir = (SByte*)Globals.newZeroed(255u);
			textures = (Int32*)Globals.newZeroed(200u);
			currentFile = "-";
			verString = "BRF Edit - 0.8.9";
			alpha = 0f;
			beta = 0f;
			beta2 = 0f;
			zoom = 0f;
			// lmd and rmd start false. lastMX and lastMY are not reset here and keep their default
			// of 0.
			lmd = false;
			rmd = false;
			loadingData = false;
			modified = false;
			cropAnim = false;
			// Globals.@new is asked for 0x24 (36) bytes for the undo stack. Only its first int is
			// set here, to 0.
			undoStack = (UndoStack*)Globals.@new(0x24u);
			*(int*)undoStack = 0;
			// Takes 16 bytes (0x10). Unlike undoStack, nothing is written into this block after
			// allocation.
			clipBoard = (ClipBoard*)Globals.@new(0x10u);
			valForm = new ValueForm();
		}

		/// <summary>
		/// Has to run after InitializeComponent, because it sets tooltips and a range on
		/// designer-created controls that are null before that call.
		/// </summary>
		public void initHeader()
		{
			this.toolTip.SetToolTip(this.origin, "Toggle location of origin for rotation");
			this.toolTip.SetToolTip(this.rotLock, "Toggle rotation on z axis");
			this.toolTip.SetToolTip(this.multimesh, "Toggle Multimesh Display");
			this.toolTip.SetToolTip(this.flip_btn, "Flip Mesh View");
			this.toolTip.SetToolTip(this.reset_btn, "Reset View");
			this.toolTip.SetToolTip(this.refresh_btn, "Refresh View");
			// A negative minimum lets the bone rotation bar reach below zero. Only the lower bound
			// is set here.
			this.boneRotationBar.Minimum = -180;
			this.Text = verString;
		}

		/// <summary>
		/// Progress on the loading form goes 20, 30, 40 and 70 percent through setup, then 90 after
		/// the arguments and 100 before it closes.
		/// </summary>
		public Form1(string[] fileArray) {
			// Stays false unless every step below completes, so the finally block knows to dispose
			// the form.
			bool constructed = false;
			try {
				initVariables();
				loadForm = new LoadingForm(verString);
				loadForm.Show(this);
				loadForm.Update();
				loadForm.moveBar(20f);
				InitializeComponent();
				loadForm.moveBar(30f);
				initHeader();
				loadForm.moveBar(40f);
				renderInit();
				initEditor();
				loadForm.moveBar(70f);
				int num = 0;
				// Arguments are handled in order. A name ending in ".brf" is loaded, "-f" starts a
				// mesh search, and anything else is imported.
				while(num < fileArray.Length) {
					string text = fileArray[num];
					if(text.EndsWith(".brf")) {
						load_brf(text);
					}
					else if(text.Equals("-f")) {
						num = num + 1;
						int count = fileArray.Length;
						// Takes three operands when two more follow the first and the whole array
						// has more than 3 entries. Example: {"-f","x","y","z"} gives num = 1, 3 <
						// 4 and 4 > 3, so findMesh("x","y","z") runs and num ends past "z". With
						// {"-f","x","y"}, 3 < 3 fails and findMesh("x","y") runs. With {"-f","x"},
						// neither test passes and "x" is skipped without a call.
						if(num + 2 < count && count > 3) {
							findMesh(fileArray[num], fileArray[num + 1], fileArray[num + 2]);
							num = num + 1;
						}
						else if(num + 1 < count) {
							findMesh(fileArray[num], fileArray[num + 1]);
						}
						num = num + 1;
					}
					else {
						doImport(text);
					}
					// Moves past the argument just handled, or past the first operand of "-f".
					num = num + 1;
				}
				loadForm.moveBar(90f);
				updateInterface();
				loadForm.moveBar(100f);
				// The loading form is closed and disposed only after updateInterface, so its bar
				// stays visible while the interface is built.
				loadForm.Close();
				// Runs only in this constructor, after any arguments have been loaded or imported.
				updateMaterialList(false);
				if(loadForm != null) {
					loadForm.Dispose();
				}
				constructed = true;
			}
			finally {
				// A throw before the success flag is set lands here, and the form is torn down
				// through base.Dispose(true).
				if(!constructed) {
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Same setup order without argument handling, updateInterface or updateMaterialList.
		/// Progress goes 30, 60, 80 and 100 percent.
		/// </summary>
		public Form1() {
			bool constructed = false;
			try {
				initVariables();
				loadForm = new LoadingForm(verString);
				loadForm.Show(this);
				loadForm.Update();
				loadForm.moveBar(30f);
				InitializeComponent();
				initHeader();
				loadForm.moveBar(60f);
				renderInit();
				loadForm.moveBar(80f);
				initEditor();
				loadForm.moveBar(100f);
				loadForm.Close();
				if(loadForm != null) {
					loadForm.Dispose();
				}
				constructed = true;
			}
			finally {
				if(!constructed) {
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Does nothing while components is null.
		/// </summary>
		private void DisposeComponents() {
			if(components != null) {
				components.Dispose();
			}
		}

		/// <summary>
		/// alpha, beta, beta2 and zoom are all set to 0 in initVariables.
		/// </summary>
		private float alpha;

		private float beta;

		private float beta2;

		private float zoom;

		private bool lmd;

		private bool rmd;

		private int lastMX;

		private int lastMY;

		/// <summary>
		/// Not set in initVariables, so it is null until assigned elsewhere.
		/// </summary>
		private unsafe SettingsInfo *settings;

		/// <summary>
		/// The mod* collection pointers are not set in the shown code and start as null.
		/// </summary>
		private unsafe brf.ResourceCollection *modTextures;

		private unsafe brf.ResourceCollection *modMaterials;

		private unsafe brf.ResourceCollection *modShaders;

		private unsafe brf.ResourceCollection *modSkelAnims;

		/// <summary>
		/// Set to false in initVariables before any file is loaded.
		/// </summary>
		private bool modified;

		private bool cropAnim;

		/// <summary>
		/// selectStart and selectEnd are not reset in initVariables and start at 0.
		/// </summary>
		private int selectStart;

		private int selectEnd;

		/// <summary>
		/// Points to the 36-byte block from initVariables whose first int is zeroed.
		/// </summary>
		private unsafe UndoStack *undoStack;

		private unsafe ClipBoard *clipBoard;

		private string verString;

		private string currentFile;

		/// <summary>
		/// Readonly, so the list object itself is never replaced, though its contents can change.
		/// </summary>
		private readonly List<PictureBox> pbList = new List<PictureBox>();

		/// <summary>
		/// backR, backG and backB are not initialized here and start at 0f.
		/// </summary>
		private float backR;

		private float backG;

		private float backB;

		private bool collapsing;

		/// <summary>
		/// Not assigned in the shown code, so it starts as null.
		/// </summary>
		private unsafe Scene *scene;

		private unsafe sbyte *_appDir;

		/// <summary>
		/// Holds room for 50 ints from the zeroed 200-byte allocation in initVariables.
		/// </summary>
		private unsafe Int32 *textures;

		private ValueForm valForm;

		private System.Windows.Forms.Cursor pickerCursor;

		/// <summary>
		/// Set false in initVariables.
		/// </summary>
		private bool loadingData;

		/// <summary>
		/// Public, unlike most controls here, so code outside the form can reach it directly.
		/// </summary>
		public OpenFileDialog openFileDialog;

		private TextBox nameBox;

		private ComboBox materialBox;

		private Label label3;

		private Label label4;

		private Panel meshProps;

		public ListBox listBox;

		private CheckBox skelAnim;

		private CheckBox vertAnim;

		/// <summary>
		/// clone_btn and del_btn are public, so other classes can change them.
		/// </summary>
		public System.Windows.Forms.Button clone_btn;

		public System.Windows.Forms.Button del_btn;

		private System.Windows.Forms.Button set_btn;

		private TabControl resTab;

		private TabPage Mesh;

		private ListBox meshList;

		private TabPage Mat;

		private ListBox matList;

		private TabPage Tex;

		private ListBox texList;

		private TabPage Col;

		private ListBox colList;

		private TabPage Skel;

		private ListBox skelList;

		private SaveFileDialog saveFileDialog;

		/// <summary>
		/// Created in the constructor with verString as its argument, then closed and disposed at
		/// the end of construction.
		/// </summary>
		private LoadingForm loadForm;

		private TabPage Shader;

		private Label label1;

		private TextBox meshFlags;

		private Panel texPanel;

		private Button setTex;

		private Label label99;

		private TextBox texName;

		private Panel render;

		private VScrollBar vScrollBar1;

		private MenuStrip menuStrip1;

		private ToolStripMenuItem fileToolStripMenuItem;

		private ToolStripMenuItem exitToolStripMenuItem;

		private ToolStripMenuItem moduleToolStripMenuItem;

		private ToolStripMenuItem settingsToolStripMenuItem1;

		private Button refresh_btn;

		private OpenFileDialog importFileDialog;

		private SaveFileDialog exportFileDialog;

		private Panel matPanel;

		private Label label8;

		private TextBox matEnviro;

		private Label label7;

		private TextBox matBump;

		private Label label6;

		private TextBox matDiffuse2;

		private Label label9;

		private Button setMat;

		private Label label2;

		private TextBox matName;

		private Label label12;

		private TextBox matB;

		private Label label11;

		private TextBox matSpec;

		private Label label10;

		private TextBox matG;

		private Label label5;

		private TextBox matR;

		private Label label13;

		private Button reset_btn;

		/// <summary>
		/// multimesh, origin, rotLock, flip_btn, reset_btn and refresh_btn get their tooltips in
		/// initHeader.
		/// </summary>
		private CheckBox multimesh;

		private CheckBox origin;

		private CheckBox rotLock;

		private Button flip_btn;

		private HScrollBar animTime;

		private CheckBox play_btn;

		private Timer timer;

		private VScrollBar vScrollBar2;

		/// <summary>
		/// Public, so classes outside the form can reach it.
		/// </summary>
		public Button sortBtn;

		private Panel shaderProps;

		private Label label14;

		private TextBox shader2;

		private Label label21;

		private TextBox shaderFile;

		private Label label22;

		private TextBox shader1;

		private Button setShader;

		private Label label23;

		private TextBox shaderName;

		private ListBox shaderListBox;

		private DataGridView shaderGrid;

		private DataGridViewTextBoxColumn typeCol;

		private DataGridViewTextBoxColumn valCol;

		private Label frameNum;

		private Button add_btn;

		private TextBox matFlags;

		private CheckedListBox matFlagList;

		private Label label34;

		private ComboBox matShader;

		private Panel colPanel;

		private Label label17;

		private Button set_col;

		private Label label16;

		private TextBox colName;

		private ListBox colObjList;

		private Panel skelPanel;

		private Button setSkel;

		private Label label18;

		private TextBox skelName;

		private Label label19;

		private ColorDialog colorDialog;

		private Button colourPickerBtn;

		private Panel mainToolPanel;

		private Panel skelToolPanel;

		private CheckBox rotLock2;

		private ComboBox selectedRotAxis;

		private Button delBoneKeys;

		private ListBox boneList;

		private Label label24;

		private Label label25;

		private TextBox boneRotation;

		/// <summary>
		/// initHeader sets its Minimum to -180.
		/// </summary>
		private HScrollBar boneRotationBar;

		private Label label26;

		private TextBox bonePositionZ;

		private TextBox bonePositionX;

		private TextBox bonePositionY;

		private Label label29;

		private Label label28;

		private Label label27;

		private TextBox boneParent;

		private Label label30;

		private PictureBox keyframeTick;

		private PictureBox animSelection;

		private Button delBoneBtn;

		private Button addBoneBtn;

		private Button delEndBtn;

		private Button delStartBtn;

		private Button delAllKeys;

		private Button setAllSkel;

		private Button cropAnimationBtn;

		private Button scaleDown;
		private Label label31;

		private Button scaleUp;

		private ToolStripMenuItem saveToolStripMenuItem;

		private CheckBox paintMode;

		private PictureBox vertPaintColor;

		private Button blurBtn;
		private Button uv_btn;

		private Label label32;

		private Button button4;

		private Button button3;

		private Button button2;

		private RadioButton facePaint;

		private RadioButton vertPaint;

		private CheckBox checkBox7;

		private CheckBox checkBox6;

		private CheckBox checkBox5;

		private CheckBox checkBox4;

		private GroupBox groupBox1;

		private Label label35;

		private Label label33;

		private ComboBox comboBox3;

		private ComboBox comboBox1;

		private Button button6;

		private Button button5;

		private ComboBox comboBox2;

		private Label label20;

		private ComboBox comboBox4;

		private ToolStripMenuItem editToolStripMenuItem;

		private ToolStripMenuItem undoToolStripMenuItem;

		private ToolStripMenuItem copyVertexColorsToolStripMenuItem;

		private ToolStripMenuItem pasteVertexColorsToolStripMenuItem;

		private TreeView animationTree;

		/// <summary>
		/// The ToolTip through which initHeader attaches hover text to the view buttons.
		/// </summary>
		private ToolTip toolTip;

		private CheckBox showAnimMesh;

		private ToolStripMenuItem newToolStripMenuItem;

		private ToolStripMenuItem openToolStripMenuItem;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripMenuItem helpToolStripMenuItem;

		private ToolStripMenuItem aboutToolStripMenuItem;

		private CheckBox paintWeightBtn;

		private TextBox paintWeight;

		private HScrollBar paintWeightScrollBar;

		private ToolStrip toolStrip1;

		private ToolStripButton save_btn;

		private ToolStripButton load_btn;

		private ToolStripSeparator toolStripSeparator3;

		private ToolStripButton undo_btn;

		private ToolStripButton import_btn;

		private ToolStripButton export_obj_btn;

		private ToolStripSeparator toolStripSeparator4;

		private ToolStripMenuItem scaleUpToolStripMenuItem;

		private CheckBox checkBox1;

		private TextBox animSpeed;

		private Label label15;

		private CheckBox animReverse;

		private ToolStripMenuItem manageResourcesToolStripMenuItem;

		private ToolStripSeparator toolStripSeparator5;

		private Label polyCount;

		private ToolStripMenuItem openInNewWindowToolStripMenuItem;

		private CheckBox rotateLight;

		private CheckBox colorPick;

		private CheckBox seams;

		private GroupBox groupBox2;

		private CheckBox multiMeshPaint;

		private NumericUpDown opacityValue;

		private Label label36;

		private Button moveResDown;

		private Button moveResUp;

		private ToolStripMenuItem skeletonToolStripMenuItem;

		private ToolStripMenuItem bindMeshesToolStripMenuItem;

		private ToolStripSeparator toolStripSeparator6;

		/// <summary>
		/// Public, like clone_btn and del_btn.
		/// </summary>
		public Button bindMeshBtn;

		private ToolStripMenuItem checkForUpdatesToolStripMenuItem;

		private CheckBox faceCheck;

		private ComboBox vertPaintMode;

		private Button lightBakeBtn;

		private GroupBox groupBox3;

		private RadioButton bakeAvg;

		private RadioButton bakeSub;

		private RadioButton bakeAdd;

		private CheckBox shadowChk;

		private ToolStripMenuItem meshToolStripMenuItem;

		private SplitContainer splitContainer1;

		private CheckBox posAnim;

		private ToolStripMenuItem rotateToolStripMenuItem;

		private ToolStripMenuItem translateToolStripMenuItem;

		private ToolStripLabel infoLabel;

		private ToolStripProgressBar progressBar;

		private ToolStripButton cancelToolBtn;

		private ToolStripMenuItem paintMeshToolStripMenuItem;

		private ToolStripMenuItem showReachToolStripMenuItem;

		private CheckedListBox texFlagList;

		private Label label37;

		private TextBox texFlags;

		private ComboBox matDiffuse;

		private ToolStripMenuItem viewToolStripMenuItem;

		private ToolStripMenuItem showAxis;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripMenuItem importToolStripMenuItem;

		private ToolStripMenuItem exportToolStripMenuItem;

		private ContextMenuStrip renderContextMenu;

		private ToolStripMenuItem lightingContextOption;

		private ToolStripMenuItem colourContextOption;

		private ToolStripMenuItem wireframeContextOption;

		private ToolStripMenuItem texturingContextOption;

		private ToolStripSeparator toolStripSeparator8;

		private ToolStripSeparator toolStripSeparator9;

		private ToolStripSeparator toolStripSeparator7;

		private ToolStripMenuItem reloadShadersToolStripMenuItem;

		private ToolStripMenuItem toggleShadersToolStripMenuItem;

		/// <summary>
		/// This check box and the _axisFlipped field are separate members, and neither is read in
		/// the shown code.
		/// </summary>
		private CheckBox flipAxisChk;

		private TabControl meshSubTabs;

		private TabPage page1;

		private TabPage page2;

		private Label label38;

		private TextBox matEnviro2;

		/// <summary>
		/// A second shader list field, separate from shaderListBox.
		/// </summary>
		private ListBox shaderList;
	}
}
