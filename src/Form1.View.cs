/*
 * Handles the render panel's view controls: buttons reset or turn the view, and mouse drags change
 * the turn angles or the zoom. Each handler keeps the form's alpha, beta and zoom equal to the
 * render context's copies before calling renderScene. transformMesh, called from ScaleForm,
 * changes the selected mesh's vertices and then refreshes the panel and the view.
 */
using System;
using System.Windows.Forms;

namespace BRFEdit
{
	// View buttons, mouse drag on the render panel and the mesh transform of ScaleForm.
	public partial class Form1
	{
		/// <summary>Angles and zoom back to 0.</summary>
		private unsafe void reset_btn_Click(object sender, EventArgs e)
		{
			this.alpha = this.beta = this.zoom = 0f;
			this.renderContext->alpha = this.renderContext->beta = this.renderContext->zoom = 0f;
			this.renderScene(false);
		}

		private void refresh_btn_Click(object sender, EventArgs e)
		{
			this.updateMeshDisplay();
			this.renderScene(false);
		}

		/// <summary>Turns the view half round.</summary>
		private unsafe void flip_btn_Click(object sender, EventArgs e)
		{
			// Adds half a turn modulo 360: 90 becomes 270, and 270 becomes 90.
			this.alpha = (this.alpha + 180f) % 360f;
			this.renderContext->alpha = this.alpha;
			this.renderScene(false);
		}

		/// <summary>Dragging turns the view (left button) or zooms (right button).</summary>
		private unsafe void renderMouseMove(object sender, MouseEventArgs e)
		{
			if (!this.lmd && !this.rmd)
			{
				return;
			}
			// The last position is updated on every move, so each event adds only the movement
			// since the one before.
			int dx = e.X - this.lastMX;
			int dy = e.Y - this.lastMY;
			this.lastMX = e.X;
			this.lastMY = e.Y;
			// The left button wins when both are held.
			if (this.lmd)
			{
				this.alpha += dx;
				this.beta += dy;
			}
			else
			{
				// A right drag zooms by 0.4 per pixel, so 10 pixels down adds 4.
				this.zoom += dy / 2.5f;
			}
			this.renderContext->alpha = this.alpha;
			this.renderContext->beta = this.beta;
			this.renderContext->zoom = this.zoom;
			this.checkMousePos(e.X, e.Y);
			this.renderScene(false);
		}

		/// <summary>Scales, rotates (degrees about X, then Y, then Z) or translates every frame
		/// of the selected mesh.</summary>
		public unsafe void transformMesh(string operation, float x, float y, float z)
		{
			brf.Mesh* m = (brf.Mesh*)brf.ResourceCollection.get(currentMeshes, meshList.SelectedIndex);
			if (m == null)
			{
				return;
			}
			// The rotation matrix is built from degrees turned into radians, so 90 becomes π/2.
			double[] r = fromEuler(new double[] { x * Math.PI / 180, y * Math.PI / 180, z * Math.PI / 180 });
			Func<brf.Vec3, bool, brf.Vec3> apply = (v, normal) =>
			{
				if (operation == "Rotate")
				{
					return new brf.Vec3 { x = (float)(r[0] * v.x + r[1] * v.y + r[2] * v.z), y = (float)(r[3] * v.x + r[4] * v.y + r[5] * v.z), z = (float)(r[6] * v.x + r[7] * v.y + r[8] * v.z) };
				}
				// Normals turn with a rotation but are left alone by scale and translation;
				// translating by (1, 0, 0) moves (2, 3, 4) to (3, 3, 4).
				if (normal)
				{
					return v;
				}
				return operation == "Scale" ? new brf.Vec3 { x = v.x * x, y = v.y * y, z = v.z * z } : new brf.Vec3 { x = v.x + x, y = v.y + y, z = v.z + z };
			};
			for (int i = 0; i < m->positions.count; i++)
			{
				m->positions.data[i] = apply(m->positions.data[i], false);
			}
			for (int i = 0; i < m->vertices.count; i++)
			{
				m->vertices.data[i].normal = apply(m->vertices.data[i].normal, true);
			}
			for (int f = 0; f < m->frames.frames.count; f++)
			{
				brf.SubMesh* frame = m->frames.frames.data + f;
				for (int i = 0; i < frame->positions.count; i++)
				{
					frame->positions.data[i] = apply(frame->positions.data[i], false);
				}
				for (int i = 0; i < frame->normals.count; i++)
				{
					frame->normals.data[i] = apply(frame->normals.data[i], true);
				}
			}
			this.modified = true;
			this.updateMeshes();
			this.renderScene(false);
		}
	}
}
