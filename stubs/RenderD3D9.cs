using System;
using System.Runtime.InteropServices;

namespace BRFEdit
{
	/// <summary>
	/// Stand-in for the Direct3D 9 renderer, which is not rebuilt here. It keeps the state that
	/// the editor writes into it (options, background, frame, zoom, view angles, the display list,
	/// the animated skeleton) at the native renderer's byte offsets, and draws nothing: draw()
	/// only counts frames.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 160)]
	public unsafe struct RenderD3D9
	{
		[FieldOffset(4)] public byte colour;
		[FieldOffset(5)] public byte lighting;
		[FieldOffset(6)] public byte wireframe;
		[FieldOffset(7)] public byte texturing;
		[FieldOffset(9)] public bool flippedAxis;
		[FieldOffset(12)] public int width;
		[FieldOffset(16)] public int height;
		[FieldOffset(20)] public float alpha;
		[FieldOffset(24)] public float beta;
		[FieldOffset(28)] public float zoom;
		[FieldOffset(32)] public int activeSkeletonBone;
		[FieldOffset(36)] public int framesDrawn;
		[FieldOffset(40)] public float animTime;
		[FieldOffset(52)] public int frame;
		[FieldOffset(56)] public int backRed;
		[FieldOffset(60)] public int backGreen;
		[FieldOffset(64)] public int backBlue;
		[FieldOffset(72)] public void* effect;
		[FieldOffset(80)] public brf.Skeleton* skeleton;
		[FieldOffset(88)] public brf.SkeletonAnim* anim;
		/// <summary>The resources shown, in the order they were added.</summary>
		[FieldOffset(96)] public std.vector<IntPtr> display;

		public static RenderD3D9* create(int width, int height)
		{
			RenderD3D9* r = (RenderD3D9*)Globals.newZeroed((uint)sizeof(RenderD3D9));
			r->colour = r->lighting = r->wireframe = r->texturing = 1;
			r->activeSkeletonBone = -1;
			r->ReSizeView(width, height);
			Globals.shaderEffect = r->effect = Globals.newZeroed(4u);
			return r;
		}

		public void draw()
		{
			framesDrawn++;
		}

		public void clearAll()
		{
			display.count = 0;
		}

		public void add(void* resource)
		{
			fixed (std.vector<IntPtr>* list = &display)
			{
				*std.vector<IntPtr>.push(list) = (IntPtr)resource;
			}
		}

		public void ReSizeView(int w, int h)
		{
			width = w;
			height = h;
		}

		public void animateSkeleton(float time, brf.Skeleton* skel, brf.SkeletonAnim* animation)
		{
			animTime = time;
			skeleton = skel;
			anim = animation;
		}
	}
}
