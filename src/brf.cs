using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BRFEdit;
using std;

namespace brf
{
	// The native resource types, one per BRF record kind, fields in the order the file holds them.
	// They live in native memory and are reached through pointers; every list is a std.vector.

	public struct Vec3 { public float x, y, z; }

	public struct Vec4 { public float x, y, z, w; }

	public struct TextureAccess { public int map; public uint colorOp, alphaOp, flags; }

	public struct Shader
	{
		public @string name;
		public uint flags, requires;
		public @string technique, fallback;
		public vector<TextureAccess> textureAccess;
	}

	public struct Texture
	{
		public @string name;
		public uint flags;
	}

	public struct Material
	{
		public @string name;
		public uint flags;
		public @string shader, diffuseA, diffuseB, bump, enviro, spec;
		public float specular, r, g, b;
	}

	public struct Weight { public int vertex; public float weight; }

	public struct Rigging
	{
		public int bone;
		public vector<Weight> weights;
	}

	/// <summary>An extra frame of a vertex-animated mesh; its time is its first 4 bytes.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SubMesh
	{
		public uint time;
		public vector<Vec3> positions, normals;
	}

	public struct Vertex
	{
		public int position;
		public uint color;
		public Vec3 normal;
		public float u, v;
	}

	public struct Face { public int a, b, c; }

	/// <summary>A mesh; its extra frames lie at byte +100, as in the native layout.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public unsafe struct Mesh
	{
		public @string name;
		public uint flags;
		public @string material;
		public vector<Vec3> positions;
		public vector<Rigging> rigging;
		public vector<Vertex> vertices;
		public vector<Face> faces;
		private fixed byte reserved[16];
		public SubMeshList frames;
	}

	public struct Bone
	{
		public int attach;
		public @string name;
		public uint flags;
		public int parent;
		public Vec3 x, y, z, t;
	}

	public struct Skeleton
	{
		public @string name;
		public uint flags;
		public vector<Bone> bones;
	}

	public struct RotKey
	{
		public int time;
		public Vec4 rotation;
	}

	/// <summary>A root translation key: 16 bytes.</summary>
	public struct TransKey
	{
		public int time;
		public Vec3 t;
	}

	/// <summary>A skeleton animation; its translation keys lie at byte +56, as in the native layout.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public unsafe struct SkeletonAnim
	{
		public @string name;
		public uint flags;
		public vector<vector<RotKey>> boneKeys;
		private fixed byte reserved[28];
		public KeyframeVector translations;
	}

	public struct ManifoldFace
	{
		public uint flags;
		public vector<int> indices;
	}

	/// <summary>A collision body part; kind indexes Brf.partKinds.</summary>
	public struct Part
	{
		public int kind;
		public float radius;
		public Vec3 a, b;
		public uint flags;
		public vector<Vec3> points;
		public vector<ManifoldFace> faces;
	}

	public struct Body
	{
		public @string name;
		public vector<Part> parts;
	}

	/// <summary>A list of resource pointers (16 bytes), constructed in place.</summary>
	public unsafe struct ResourceCollection
	{
		public vector<IntPtr> items;

		public static ResourceCollection* construct(ResourceCollection* memory)
		{
			*memory = default(ResourceCollection);
			return memory;
		}

		public static uint size(ResourceCollection* c)
		{
			return (uint)c->items.count;
		}

		public static void* get(ResourceCollection* c, int i)
		{
			return i >= 0 && i < c->items.count ? (void*)c->items.data[i] : null;
		}

		public static void add(ResourceCollection* c, void* resource)
		{
			*vector<IntPtr>.push(&c->items) = (IntPtr)resource;
		}
	}

	public unsafe delegate void Item<T>(T* p) where T : unmanaged;

	/// <summary>
	/// Walks a record field by field; the reader fills it from a file, the writer writes it and
	/// the freer releases its native memory, so each record kind is described once.
	/// </summary>
	public unsafe abstract class Archive
	{
		public abstract void i32(void* v);

		public abstract void str(@string* s);

		public abstract string tag(string s);

		public abstract void list<T>(vector<T>* v, Item<T> item) where T : unmanaged;

		public void words(void* p, int n)
		{
			for (int i = 0; i < n; i++)
			{
				i32((int*)p + i);
			}
		}

		/// <summary>A list of items made of 4-byte fields only.</summary>
		public void pod<T>(vector<T>* v) where T : unmanaged
		{
			list(v, p => words(p, sizeof(T) / 4));
		}
	}

	public unsafe class Reader : Archive
	{
		private readonly BinaryReader r;

		public Reader(Stream s)
		{
			r = new BinaryReader(s);
		}

		/// <summary>A count that the rest of the file can hold, else the file is truncated.</summary>
		private int count(int size)
		{
			int n = r.ReadInt32();
			if (n < 0 || (long)n * size > r.BaseStream.Length - r.BaseStream.Position)
			{
				throw new EndOfStreamException("Count " + n + " at byte " + (r.BaseStream.Position - 4) + " runs past the end of the file");
			}
			return n;
		}

		public override void i32(void* v) { *(int*)v = r.ReadInt32(); }

		public override void str(@string* s) { s->assign(r.ReadBytes(count(1))); }

		public override string tag(string s) { return Encoding.UTF8.GetString(r.ReadBytes(count(1))); }

		public override void list<T>(vector<T>* v, Item<T> item)
		{
			int n = count(4);
			vector<T>.resize(v, n);
			for (int i = 0; i < n; i++)
			{
				item(v->data + i);
			}
		}
	}

	public unsafe class Writer : Archive
	{
		private readonly BinaryWriter w;

		public Writer(Stream s)
		{
			w = new BinaryWriter(s);
		}

		public override void i32(void* v) { w.Write(*(int*)v); }

		public override void str(@string* s)
		{
			byte[] b = s->bytes();
			w.Write(b.Length);
			w.Write(b);
		}

		public override string tag(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			w.Write(b.Length);
			w.Write(b);
			return s;
		}

		public override void list<T>(vector<T>* v, Item<T> item)
		{
			w.Write(v->count);
			for (int i = 0; i < v->count; i++)
			{
				item(v->data + i);
			}
		}
	}

	public unsafe class Freer : Archive
	{
		public override void i32(void* v) { }

		public override void str(@string* s) { s->free(); }

		public override string tag(string s) { return s; }

		public override void list<T>(vector<T>* v, Item<T> item)
		{
			for (int i = 0; i < v->count; i++)
			{
				item(v->data + i);
			}
			vector<T>.free(v);
		}
	}

	/// <summary>The BRF reader and writer over the seven record kinds.</summary>
	public static unsafe class Brf
	{
		/// <summary>The section tags, in the order a save writes them; collections use this order.</summary>
		public static readonly string[] tags = { "shader", "texture", "material", "mesh", "skeleton", "skeleton_anim", "body" };

		public static readonly string[] partKinds = { "sphere", "capsule", "face", "manifold" };

		private delegate void Describe(Archive a, void* p);

		private static readonly Describe[] describe = { (a, p) => shader(a, (Shader*)p), (a, p) => texture(a, (Texture*)p), (a, p) => material(a, (Material*)p), (a, p) => mesh(a, (Mesh*)p), (a, p) => skeleton(a, (Skeleton*)p), (a, p) => anim(a, (SkeletonAnim*)p), (a, p) => body(a, (Body*)p) };

		private static readonly int[] sizes = { sizeof(Shader), sizeof(Texture), sizeof(Material), sizeof(Mesh), sizeof(Skeleton), sizeof(SkeletonAnim), sizeof(Body) };

		private static void shader(Archive a, Shader* s)
		{
			a.str(&s->name);
			a.words(&s->flags, 2);
			a.str(&s->technique);
			a.str(&s->fallback);
			a.pod(&s->textureAccess);
		}

		private static void texture(Archive a, Texture* t)
		{
			a.str(&t->name);
			a.i32(&t->flags);
		}

		private static void material(Archive a, Material* m)
		{
			a.str(&m->name);
			a.i32(&m->flags);
			a.str(&m->shader);
			a.str(&m->diffuseA);
			a.str(&m->diffuseB);
			a.str(&m->bump);
			a.str(&m->enviro);
			a.str(&m->spec);
			a.words(&m->specular, 4);
		}

		private static void mesh(Archive a, Mesh* m)
		{
			a.str(&m->name);
			a.i32(&m->flags);
			a.str(&m->material);
			a.pod(&m->positions);
			a.list(&m->rigging, r => { a.i32(&r->bone); a.pod(&r->weights); });
			a.list(&m->frames.frames, f => { a.i32(&f->time); a.pod(&f->positions); a.pod(&f->normals); });
			a.pod(&m->vertices);
			a.pod(&m->faces);
		}

		private static void skeleton(Archive a, Skeleton* s)
		{
			a.str(&s->name);
			a.i32(&s->flags);
			a.list(&s->bones, b => { a.i32(&b->attach); a.str(&b->name); a.i32(&b->flags); a.i32(&b->parent); a.words(&b->x, 12); });
		}

		private static void anim(Archive a, SkeletonAnim* s)
		{
			a.str(&s->name);
			a.i32(&s->flags);
			a.list(&s->boneKeys, k => a.pod(k));
			a.pod(&s->translations.keys);
		}

		private static void body(Archive a, Body* b)
		{
			a.str(&b->name);
			if (a is Reader)
			{
				for (string tag; (tag = a.tag(null)) != "end";)
				{
					int kind = Array.IndexOf(partKinds, tag);
					if (kind < 0)
					{
						throw new InvalidDataException("Unknown body part \"" + tag + "\"");
					}
					Part* p = vector<Part>.push(&b->parts);
					p->kind = kind;
					part(a, p);
				}
				return;
			}
			for (int i = 0; i < b->parts.count; i++)
			{
				a.tag(partKinds[b->parts.data[i].kind]);
				part(a, b->parts.data + i);
			}
			a.tag("end");
			if (a is Freer)
			{
				vector<Part>.free(&b->parts);
			}
		}

		private static void part(Archive a, Part* p)
		{
			switch (p->kind)
			{
				case 0:
					a.words(&p->radius, 4);
					break;
				case 1:
					a.words(&p->radius, 7);
					break;
				case 2:
					a.pod(&p->points);
					break;
				default:
					a.pod(&p->points);
					a.list(&p->faces, f => { a.i32(&f->flags); a.pod(&f->indices); });
					return;
			}
			a.i32(&p->flags);
		}

		public static ResourceCollection* newCollection()
		{
			return ResourceCollection.construct((ResourceCollection*)Globals.@new(16u));
		}

		/// <summary>
		/// Reads a whole file into new collections, one per kind in tag order. A file that cannot
		/// be read throws, and whatever was read of it is freed.
		/// </summary>
		public static ResourceCollection*[] read(string path)
		{
			ResourceCollection*[] lists = new ResourceCollection*[tags.Length];
			for (int k = 0; k < lists.Length; k++)
			{
				lists[k] = newCollection();
			}
			try
			{
				using (FileStream s = File.OpenRead(path))
				{
					Reader a = new Reader(s);
					for (string tag; (tag = a.tag(null)) != "end";)
					{
						int k = Array.IndexOf(tags, tag);
						if (k < 0)
						{
							throw new InvalidDataException("Unknown section \"" + tag + "\"");
						}
						int n;
						a.i32(&n);
						for (int i = 0; i < n; i++)
						{
							void* p = Globals.newZeroed((uint)sizes[k]);
							ResourceCollection.add(lists[k], p);
							describe[k](a, p);
						}
					}
				}
			}
			catch
			{
				free(lists);
				throw;
			}
			return lists;
		}

		/// <summary>Frees collections (one per kind in tag order) with all their resources.</summary>
		public static void free(ResourceCollection*[] lists)
		{
			for (int k = 0; k < lists.Length; k++)
			{
				clear(lists[k], k);
				Globals.delete(lists[k]);
			}
		}

		/// <summary>Writes the collections (one per kind in tag order), each non-empty section once.</summary>
		public static void write(string path, ResourceCollection*[] lists)
		{
			using (FileStream s = File.Create(path))
			{
				Writer a = new Writer(s);
				for (int k = 0; k < tags.Length; k++)
				{
					int n = (int)ResourceCollection.size(lists[k]);
					if (n == 0)
					{
						continue;
					}
					a.tag(tags[k]);
					a.i32(&n);
					for (int i = 0; i < n; i++)
					{
						describe[k](a, ResourceCollection.get(lists[k], i));
					}
				}
				a.tag("end");
			}
		}

		/// <summary>Moves every resource of from to the end of to and frees from.</summary>
		public static void append(ResourceCollection* to, ResourceCollection* from)
		{
			for (int i = 0; i < from->items.count; i++)
			{
				ResourceCollection.add(to, (void*)from->items.data[i]);
			}
			vector<IntPtr>.free(&from->items);
			Globals.delete(from);
		}

		/// <summary>Frees every resource of a collection of the given kind and empties it.</summary>
		public static void clear(ResourceCollection* c, int kind)
		{
			Freer a = new Freer();
			for (int i = 0; i < c->items.count; i++)
			{
				void* p = (void*)c->items.data[i];
				describe[kind](a, p);
				Globals.delete(p);
			}
			vector<IntPtr>.free(&c->items);
		}

		/// <summary>A new zeroed resource of the given kind, named.</summary>
		public static void* create(int kind, string name)
		{
			void* p = Globals.newZeroed((uint)sizes[kind]);
			((@string*)p)->assign(name);
			return p;
		}
	}
}
