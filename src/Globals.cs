using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BRFEdit
{
	/// <summary>
	/// The static globals of the native side: native memory, resource list helpers, input state
	/// and the renderer's shader switches.
	/// </summary>
	public static unsafe class Globals
	{
		public static bool shiftDown;

		public static float speedCtr;

		public static int lastSel;

		public static bool shadersOn;

		/// <summary>The renderer's active shader effect.</summary>
		public static void* shaderEffect;

		/// <summary>Where toggleShaders parks the effect while shaders are off.</summary>
		public static void* savedEffect;

		public static void* @new(uint size)
		{
			return (void*)Marshal.AllocHGlobal((int)size);
		}

		/// <summary>Zeroed native memory.</summary>
		public static void* newZeroed(uint size)
		{
			byte* p = (byte*)@new(size);
			for (uint i = 0; i < size; i++)
			{
				p[i] = 0;
			}
			return p;
		}

		public static void delete(void* p)
		{
			Marshal.FreeHGlobal((IntPtr)p);
		}

		/// <summary>Swaps items a and b of a collection.</summary>
		public static void swapResources(brf.ResourceCollection* c, int a, int b)
		{
			IntPtr item = c->items.data[a];
			c->items.data[a] = c->items.data[b];
			c->items.data[b] = item;
		}

		public static void SetCursorPos(int x, int y)
		{
			Cursor.Position = new System.Drawing.Point(x, y);
		}

		/// <summary>The renderer re-reads its options and its shader effect.</summary>
		public static void updateRenderer(RenderD3D9* r)
		{
			r->effect = shadersOn ? shaderEffect : null;
		}
	}
}
