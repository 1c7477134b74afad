using System.Runtime.InteropServices;

namespace BRFEdit
{
	/// <summary>The editor's settings in native memory; the background colour lies at byte +60.</summary>
	[StructLayout(LayoutKind.Explicit, Size = 64)]
	public struct SettingsInfo
	{
		[FieldOffset(0)] public std.@string path;
		[FieldOffset(8)] public std.@string module;
		[FieldOffset(16)] public bool autoImport;
		/// <summary>Stored as "buttons": swaps the mouse buttons on the render panel.</summary>
		[FieldOffset(17)] public bool swapButtons;
		[FieldOffset(18)] public bool exportCoords;
		[FieldOffset(19)] public bool importCoords;
		/// <summary>Packed ARGB.</summary>
		[FieldOffset(60)] public int bgCol;
	}

	// Types that Form1 only holds as fields.
	public struct Scene { }

	public struct UndoStack { }

	public struct ClipBoard { }

	public class SkeletonMeshForm : System.Windows.Forms.Form { }
}
