using System;

namespace BRFEdit
{
	// Skeletons: bones, their rotations and the animation that goes with the skeleton.
	public partial class Form1
	{
		/// <summary>Lists the skeleton's bones and picks the first animation (current file, then
		/// module) with as many bones; animTime runs over its translation keys.</summary>
		private unsafe void selectSkeleton(brf.Skeleton* s)
		{
			this.boneList.Items.Clear();
			this.currentAnimSet = null;
			if (s == null)
			{
				return;
			}
			this.skelName.Text = s->name.ToString();
			for (int i = 0; i < s->bones.count; i++)
			{
				this.boneList.Items.Add(s->bones.data[i].name.ToString());
			}
			foreach (brf.ResourceCollection* c in new brf.ResourceCollection*[] { currentSkeletonAnimations, modSkelAnims })
			{
				for (int i = 0; i < (int)brf.ResourceCollection.size(c) && this.currentAnimSet == null; i++)
				{
					brf.SkeletonAnim* a = (brf.SkeletonAnim*)brf.ResourceCollection.get(c, i);
					if (a->boneKeys.count == s->bones.count)
					{
						this.currentAnimSet = a;
					}
				}
			}
			this.animTime.Minimum = 0;
			this.animTime.Maximum = this.currentAnimSet != null ? this.currentAnimSet->translations.keys.count : 0;
		}

		/// <summary>The key of the bone at the current frame of currentAnimSet, or null.</summary>
		private unsafe brf.RotKey* currentKey(int bone)
		{
			brf.SkeletonAnim* a = this.currentAnimSet;
			if (a == null || bone >= a->boneKeys.count || a->boneKeys.data[bone].count == 0)
			{
				return null;
			}
			std.vector<brf.RotKey>* keys = a->boneKeys.data + bone;
			return keys->data + Math.Max(0, Math.Min(this.animTime.Value - 1, keys->count - 1));
		}

		private unsafe brf.Skeleton* selectedSkeleton()
		{
			return (brf.Skeleton*)brf.ResourceCollection.get(currentSkeletons, skelList.SelectedIndex);
		}

		private unsafe brf.Bone* selectedBone()
		{
			brf.Skeleton* s = this.selectedSkeleton();
			int b = this.boneList.SelectedIndex;
			return s != null && b >= 0 && b < s->bones.count ? s->bones.data + b : null;
		}

		private unsafe void setBoneInfo()
		{
			brf.Bone* bone = selectedBone();
			if (bone == null)
			{
				return;
			}
			brf.Skeleton* s = this.selectedSkeleton();
			this.boneParent.Text = bone->parent >= 0 && bone->parent < s->bones.count ? s->bones.data[bone->parent].name.ToString() : "";
			this.bonePositionX.Text = bone->t.x.ToString();
			this.bonePositionY.Text = bone->t.y.ToString();
			this.bonePositionZ.Text = bone->t.z.ToString();
			double[] angles = toEuler(rotationMatrix(bone, currentKey(this.boneList.SelectedIndex)));
			int degrees = (int)Math.Round(angles[Math.Max(0, this.selectedRotAxis.SelectedIndex)] * 180.0 / Math.PI);
			this.boneRotation.Text = degrees.ToString();
			this.boneRotationBar.Value = Math.Max(this.boneRotationBar.Minimum, Math.Min(this.boneRotationBar.Maximum, degrees));
		}

		/// <summary>Writes the bar's angle as the rotation about the chosen axis, at the place setBoneInfo read it.</summary>
		private unsafe void setBoneRotation()
		{
			brf.Bone* bone = selectedBone();
			if (bone == null)
			{
				return;
			}
			brf.RotKey* key = currentKey(this.boneList.SelectedIndex);
			double[] angles = toEuler(rotationMatrix(bone, key));
			angles[Math.Max(0, this.selectedRotAxis.SelectedIndex)] = this.boneRotationBar.Value * Math.PI / 180.0;
			double[] m = fromEuler(angles);
			if (key != null)
			{
				key->rotation = toQuaternion(m);
			}
			else
			{
				setRows(bone, m);
			}
			this.modified = true;
		}

		private unsafe void scaleBones(float f)
		{
			brf.Skeleton* s = this.selectedSkeleton();
			for (int i = 0; s != null && i < s->bones.count; i++)
			{
				s->bones.data[i].t.x *= f;
				s->bones.data[i].t.y *= f;
				s->bones.data[i].t.z *= f;
			}
			this.modified = true;
		}

		/// <summary>A bone's rotation as a row-major 3x3 matrix: the key's quaternion, else the bone's rows.</summary>
		private static unsafe double[] rotationMatrix(brf.Bone* bone, brf.RotKey* key)
		{
			double[] m = new double[9];
			if (key == null)
			{
				float* rows = &bone->x.x;
				for (int i = 0; i < 9; i++)
				{
					m[i] = rows[i];
				}
				return m;
			}
			double x = key->rotation.x, y = key->rotation.y, z = key->rotation.z, w = key->rotation.w;
			return new double[] { 1 - 2 * (y * y + z * z), 2 * (x * y - z * w), 2 * (x * z + y * w), 2 * (x * y + z * w), 1 - 2 * (x * x + z * z), 2 * (y * z - x * w), 2 * (x * z - y * w), 2 * (y * z + x * w), 1 - 2 * (x * x + y * y) };
		}

		/// <summary>Writes a row-major 3x3 matrix into the bone's rotation rows.</summary>
		private static unsafe void setRows(brf.Bone* bone, double[] m)
		{
			float* rows = &bone->x.x;
			for (int i = 0; i < 9; i++)
			{
				rows[i] = (float)m[i];
			}
		}

		private static brf.Vec4 toQuaternion(double[] m)
		{
			double x, y, z, w, s;
			if (m[0] + m[4] + m[8] > 0)
			{
				s = Math.Sqrt(1 + m[0] + m[4] + m[8]) * 2;
				w = s / 4; x = (m[7] - m[5]) / s; y = (m[2] - m[6]) / s; z = (m[3] - m[1]) / s;
			}
			else if (m[0] > m[4] && m[0] > m[8])
			{
				s = Math.Sqrt(1 + m[0] - m[4] - m[8]) * 2;
				w = (m[7] - m[5]) / s; x = s / 4; y = (m[1] + m[3]) / s; z = (m[2] + m[6]) / s;
			}
			else if (m[4] > m[8])
			{
				s = Math.Sqrt(1 + m[4] - m[0] - m[8]) * 2;
				w = (m[2] - m[6]) / s; x = (m[1] + m[3]) / s; y = s / 4; z = (m[5] + m[7]) / s;
			}
			else
			{
				s = Math.Sqrt(1 + m[8] - m[0] - m[4]) * 2;
				w = (m[3] - m[1]) / s; x = (m[2] + m[6]) / s; y = (m[5] + m[7]) / s; z = s / 4;
			}
			return new brf.Vec4 { x = (float)x, y = (float)y, z = (float)z, w = (float)w };
		}

		/// <summary>Angles (radians) about X, Y and Z of a matrix R = Rz * Ry * Rx.</summary>
		private static double[] toEuler(double[] m)
		{
			return new double[] { Math.Atan2(m[7], m[8]), Math.Asin(Math.Max(-1, Math.Min(1, -m[6]))), Math.Atan2(m[3], m[0]) };
		}

		/// <summary>The matrix R = Rz * Ry * Rx of angles (radians) about X, Y and Z.</summary>
		private static double[] fromEuler(double[] e)
		{
			double ca = Math.Cos(e[0]), sa = Math.Sin(e[0]), cb = Math.Cos(e[1]), sb = Math.Sin(e[1]), cc = Math.Cos(e[2]), sc = Math.Sin(e[2]);
			return new double[] { cb * cc, sa * sb * cc - ca * sc, ca * sb * cc + sa * sc, cb * sc, sa * sb * sc + ca * cc, ca * sb * sc - sa * cc, -sb, sa * cb, ca * cb };
		}
	}
}
