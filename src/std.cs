using System;
using System.Text;
using BRFEdit;

namespace std
{
	/// <summary>
	/// A growable array in native memory (Globals.@new / delete), the one vector behind every
	/// list of the native resource types. New slots are zeroed.
	/// </summary>
	public unsafe struct vector<T> where T : unmanaged
	{
		public T* data;
		public int count;
		public int capacity;

		public static void resize(vector<T>* v, int n)
		{
			if (n > v->capacity)
			{
				int capacity = Math.Max(n, v->capacity * 2);
				T* data = (T*)Globals.newZeroed((uint)(capacity * sizeof(T)));
				Buffer.MemoryCopy(v->data, data, capacity * sizeof(T), v->count * sizeof(T));
				Globals.delete(v->data);
				v->data = data;
				v->capacity = capacity;
			}
			for (int i = n; i < v->count; i++)
			{
				v->data[i] = default(T);
			}
			v->count = n;
		}

		public static T* push(vector<T>* v)
		{
			resize(v, v->count + 1);
			return v->data + v->count - 1;
		}

		public static void free(vector<T>* v)
		{
			Globals.delete(v->data);
			*v = default(vector<T>);
		}
	}

	/// <summary>The extra vertex-animation frames of a mesh.</summary>
	public unsafe struct SubMeshList
	{
		public vector<brf.SubMesh> frames;

		public static brf.SubMesh* at(SubMeshList* list, uint i)
		{
			return list->frames.data + i;
		}
	}

	/// <summary>The root translation keys of a skeleton animation, one per frame.</summary>
	public unsafe struct KeyframeVector
	{
		public vector<brf.TransKey> keys;
	}

	/// <summary>A null-terminated text in native memory.</summary>
	public unsafe struct @string
	{
		private sbyte* text;

		public sbyte* c_str()
		{
			return text;
		}

		public byte[] bytes()
		{
			int n = 0;
			while (text != null && text[n] != 0)
			{
				n++;
			}
			byte[] b = new byte[n];
			for (int i = 0; i < n; i++)
			{
				b[i] = (byte)text[i];
			}
			return b;
		}

		public void assign(byte[] b)
		{
			free();
			text = (sbyte*)Globals.newZeroed((uint)b.Length + 1);
			for (int i = 0; i < b.Length; i++)
			{
				text[i] = (sbyte)b[i];
			}
		}

		public void assign(string s)
		{
			assign(Encoding.UTF8.GetBytes(s));
		}

		public void free()
		{
			Globals.delete(text);
			text = null;
		}

		public override string ToString()
		{
			return Encoding.UTF8.GetString(bytes());
		}
	}
}
