using System;
using System.IO;
using System.Text;

namespace BRFEdit.Tests
{
	/// <summary>Writes BRF files by hand, record by record as brf.cs reads them.</summary>
	public class Sample
	{
		private readonly BinaryWriter w;

		private Sample(Stream s) { w = new BinaryWriter(s); }

		public static string Dir()
		{
			// A new GUID per call gives each test its own folder, so sample files never collide
			// between tests.
			string dir = Path.Combine(Path.GetTempPath(), "brftest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// The length is the UTF-8 byte count, so an empty string writes only a zero.
		/// </summary>
		public Sample S(string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); return this; }
		public Sample I(params int[] v) { foreach (int i in v) w.Write(i); return this; }
		public Sample F(params float[] v) { foreach (float f in v) w.Write(f); return this; }

		/// <summary>A file of every record kind twice; meshes and skeletons as the tests name them.</summary>
		public static string Write(string path, Action<Sample> extra = null)
		{
			using (FileStream file = File.Create(path))
			{
				Sample s = new Sample(file);
				s.S("shader").I(2);
				// Entries are written b before a, and the tests expect that file order, for
				// example mat_b before mat_a in the material combo.
				s.S("sh_b").I(1, 2).S("tech_b").S("fall_b").I(1).I(0, 3, 4, 0);
				s.S("sh_a").I(0, 0).S("tech_a").S("").I(2).I(0, 1, 1, 0).I(1, 2, 2, 8);
				s.S("texture").I(2).S("tex_b").I(5).S("tex_a").I(0);
				s.S("material").I(2);
				s.S("mat_b").I(256).S("sh_b").S("tex_b").S("").S("bump_b").S("env_b").S("spec_b").F(0.25f, 1f, 0.5f, 0f);
				s.S("mat_a").I(0).S("sh_a").S("tex_a").S("").S("").S("").S("").F(0f, 1f, 1f, 1f);
				s.S("mesh").I(2);
				// mesh_a gets four extra frames and mesh_b none, which the mesh playback test
				// relies on.
				s.Mesh("mesh_b", "mat_b", 0);
				s.Mesh("mesh_a", "mat_a", 4);
				s.S("skeleton").I(2);
				s.S("skel_human").I(0).I(3);
				s.Bone("root", -1, 0, 0, 0).Bone("spine", 0, 0, 0, 1).Bone("head", 1, 0, 0.5f, 2);
				s.S("skel_small").I(0).I(2).Bone("a", -1, 0, 0, 0).Bone("b", 0, 1, 0, 0);
				s.S("skeleton_anim").I(2);
				s.Anim("anim_small", 2, 3).Anim("anim_human", 3, 5);
				s.S("body").I(2);
				s.S("body_b").S("sphere").F(2f, 0, 1, 0).I(0).S("capsule").F(1f, 0, 0, 0, 0, 0, 3).I(1).S("end");
				s.S("body_a").S("face").I(3).F(0, 0, 0, 1, 0, 0, 0, 1, 0).I(0).S("manifold").I(4).F(0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1).I(2).I(0, 3, 0, 1, 2).I(7, 3, 0, 2, 3).S("end");
				extra?.Invoke(s);
				s.S("end");
			}
			return path;
		}

		/// <summary>A mesh of 4 positions (the largest 2 from the origin), 4 vertices, 2 faces and frames extra frames at times 10, 20, ...</summary>
		public Sample Mesh(string name, string material, int frames)
		{
			S(name).I(0).S(material).I(4).F(0, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 1);
			I(1).I(0).I(2).I(0).F(1).I(1).F(0.5f);
			I(frames);
			for (int f = 0; f < frames; f++)
			{
				// Frame f has time 10*(f+1) and moves its second position to (2, f, 0), so frame 0
				// still matches the base position.
				I(10 * (f + 1)).I(4).F(0, 0, 0, 2, f, 0, 0, 1, 0, 0, 0, 1).I(4).F(0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 1);
			}
			I(4);
			for (int v = 0; v < 4; v++)
			{
				I(v, -1).F(0, 0, 1, v * 0.25f, 0.5f);
			}
			return I(2).I(0, 1, 2, 0, 2, 3);
		}

		public Sample Bone(string name, int parent, float x, float y, float z)
		{
			// The nine floats after the parent are identity rotation rows, which SkeletonTests
			// reads back as nine floats; the last three are the position.
			return I(0).S(name).I(0, parent).F(1, 0, 0, 0, 1, 0, 0, 0, 1, x, y, z);
		}

		/// <summary>An animation of bones key lists and keys frames; bone 0 turns 90 degrees about Z at key 1.</summary>
		public Sample Anim(string name, int bones, int keys)
		{
			S(name).I(0).I(bones);
			for (int b = 0; b < bones; b++)
			{
				I(keys);
				for (int k = 0; k < keys; k++)
				{
					I(k);
					if (b == 0 && k == 1)
					{
						// Both components are sqrt(0.5), the sine and cosine of the 45-degree half
						// angle, so this key turns 90 degrees about Z; every other key is the
						// identity (0, 0, 0, 1).
						F(0, 0, (float)Math.Sqrt(0.5), (float)Math.Sqrt(0.5));
					}
					else
					{
						F(0, 0, 0, 1);
					}
				}
			}
			I(keys);
			for (int k = 0; k < keys; k++)
			{
				I(k).F(k, 0, 0);
			}
			return this;
		}
	}
}
