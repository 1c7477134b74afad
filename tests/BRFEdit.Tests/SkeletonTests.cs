/*
 * Tests the Skeletons tab: bone display, rotation and scale edits, saving, and animation playback,
 * plus vertex-animated meshes. Open writes the sample with a third skeleton, skel_four, whose bone
 * s sits at (1, 2, 3). The Bone helper picks skeleton, frame, axis and bone in that order, and
 * Rotate sets the rotation bar and then calls its handler. For skel_human, Rotation reads the
 * change back from the anim_human keys; for skel_four, from the skeleton's own rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BRFEdit.Tests
{
	public unsafe class SkeletonTests
	{
		private static Form1 Open(out string path)
		{
			path = Sample.Write(Path.Combine(Sample.Dir(), "sample.brf"), s => s.S("skeleton").I(1).S("skel_four").I(0).I(4).Bone("r", -1, 0, 0, 0).Bone("s", 0, 1, 2, 3).Bone("t", 1, 0, 0, 0).Bone("u", 2, 0, 0, 0));
			return Ui.Start(path);
		}

		private static void Bone(Form1 form, int skeleton, int bone, int frame, int axis)
		{
			Ui.Select(form, 4, skeleton);
			Ui.Get<ScrollBar>(form, "animTime").Value = frame;
			Ui.Get<ComboBox>(form, "selectedRotAxis").SelectedIndex = axis;
			Ui.Get<ListBox>(form, "boneList").SelectedIndex = bone;
		}

		private static void Rotate(Form1 form, int degrees)
		{
			Ui.Get<ScrollBar>(form, "boneRotationBar").Value = degrees;
			// Setting Value from code raises no Scroll event, so the handler is called directly
			// with an EndScroll.
			Ui.Call(form, "boneRotationBar_Scroll", form, new ScrollEventArgs(ScrollEventType.EndScroll, degrees));
		}

		[Fact]
		public void SelectingASkeletonAndABoneShowsItsParentPositionAndRotationAboutTheChosenAxis()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Bone(form, 0, 2, 0, 0);
				Assert.Equal(new[] { "root", "spine", "head" }, Ui.Items(form, "boneList"));
				Assert.Equal(new[] { "spine", "0", "0.5", "2", "0" }, new[] { "boneParent", "bonePositionX", "bonePositionY", "bonePositionZ", "boneRotation" }.Select(c => Ui.Text(form, c)));
				// The root of skel_human at frame 2, viewed about Z, shows the 90-degree key of
				// anim_human; viewed about X, the same rotation reads 0.
				Bone(form, 0, 0, 2, 2);
				Assert.Equal("90", Ui.Text(form, "boneRotation"));
				Ui.Get<ComboBox>(form, "selectedRotAxis").SelectedIndex = 0;
				Assert.Equal("0", Ui.Text(form, "boneRotation"));
				form.Dispose();
			});
		}

		[Fact]
		public void TheRotationBarChangesTheBoneAtTheCurrentFrameAndTheChangeIsSaved()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Bone(form, 0, 1, 3, 0);
				Rotate(form, 30);
				Bone(form, 2, 1, 0, 1);
				Rotate(form, -45);
				Ui.Click(form, "save_btn_Click");
				form.Dispose();
				// After reopening, the 30 shows only at frame 3, and the -45 stays on skel_four's
				// bone.
				form = Ui.Start(path);
				Bone(form, 0, 1, 3, 0);
				Assert.Equal("30", Ui.Text(form, "boneRotation"));
				Bone(form, 0, 1, 2, 0);
				Assert.Equal("0", Ui.Text(form, "boneRotation"));
				Bone(form, 2, 1, 0, 1);
				Assert.Equal("-45", Ui.Text(form, "boneRotation"));
				form.Dispose();
			});
		}

		[Fact]
		public void AShownAngleWrittenBackGivesTheSameRotationOnEveryAxis()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				foreach (int skeleton in new[] { 0, 2 })
				{
					for (int axis = 0; axis < 3; axis++)
					{
						// For each axis, rotations of 10, -20 and 30 about X, Y and Z are applied
						// first. The angle then shown for that axis must equal its input and,
						// written back, must leave the saved rotation equal to four decimals.
						Bone(form, skeleton, 1, skeleton == 0 ? 2 : 0, 0);
						int[] angles = { 10, -20, 30 };
						for (int a = 0; a < 3; a++)
						{
							Ui.Get<ComboBox>(form, "selectedRotAxis").SelectedIndex = a;
							Rotate(form, angles[a]);
						}
						float[] before = Rotation(form, path, skeleton);
						Ui.Get<ComboBox>(form, "selectedRotAxis").SelectedIndex = axis;
						Assert.Equal(angles[axis].ToString(), Ui.Text(form, "boneRotation"));
						Rotate(form, int.Parse(Ui.Text(form, "boneRotation")));
						float[] after = Rotation(form, path, skeleton);
						for (int i = 0; i < before.Length; i++)
						{
							Assert.Equal(before[i], after[i], 4);
						}
					}
				}
				form.Dispose();
			});
		}

		/// <summary>Bone 1's rotation as saved: the key at frame 2 of the human animation, or the skeleton's rows.</summary>
		private static float[] Rotation(Form1 form, string path, int skeleton)
		{
			Ui.Click(form, "save_btn_Click");
			brf.ResourceCollection*[] lists = brf.Brf.read(path);
			// Skeleton 0 reads four quaternion floats from bone 1, key 1 of the second animation;
			// other skeletons read bone 1's nine rotation floats. Both are read as consecutive
			// floats from the first field.
			float* rows = skeleton == 0 ? &((brf.SkeletonAnim*)brf.ResourceCollection.get(lists[5], 1))->boneKeys.data[1].data[1].rotation.x : &((brf.Skeleton*)brf.ResourceCollection.get(lists[4], skeleton))->bones.data[1].x.x;
			float[] rotation = new float[skeleton == 0 ? 4 : 9];
			for (int i = 0; i < rotation.Length; i++)
			{
				rotation[i] = rows[i];
			}
			// The values are copied before free, so the result does not point into the read lists.
			brf.Brf.free(lists);
			return rotation;
		}

		[Fact]
		public void ScaleButtonsScaleEveryBonePositionAndTheScaleIsSaved()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Bone(form, 2, 1, 0, 0);
				Ui.Click(form, "scaleUp_Click");
				// Bone s at (1, 2, 3) times 1.05 gives 1.05, 2.1 and 3.15.
				Assert.Equal(new[] { "1.05", "2.1", "3.15" }, new[] { "bonePositionX", "bonePositionY", "bonePositionZ" }.Select(c => Ui.Text(form, c)));
				Ui.Click(form, "scaleUp_Click");
				Ui.Click(form, "scaleDown_Click");
				Ui.Click(form, "save_btn_Click");
				form.Dispose();
				form = Ui.Start(path);
				Bone(form, 2, 1, 0, 0);
				Assert.Equal(1.05, double.Parse(Ui.Text(form, "bonePositionX")), 4);
				form.Dispose();
			});
		}

		[Fact]
		public void PlaySpeedScrubbingAndTheSelectionRunOverTheAnimation()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				Bone(form, 0, 0, 0, 0);
				ScrollBar time = Ui.Get<ScrollBar>(form, "animTime");
				Assert.Equal(5, time.Maximum);
				Ui.Get<CheckBox>(form, "play_btn").Checked = true;
				// Zeroing the speed counter makes the first tick advance. With the speed bar at
				// 20, the next tick leaves the time at 1 and the one after moves to frame 2.
				Globals.speedCtr = 0;
				Ui.Click(form, "timer_Tick");
				Assert.Equal("Frame: 1", Ui.Text(form, "frameNum"));
				Ui.Get<ScrollBar>(form, "vScrollBar2").Value = 20;
				Ui.Click(form, "timer_Tick");
				Assert.Equal(1, time.Value);
				Ui.Click(form, "timer_Tick");
				Assert.Equal("Frame: 2", Ui.Text(form, "frameNum"));
				Ui.Get<CheckBox>(form, "play_btn").Checked = false;
				time.Value = 4;
				Ui.Call(form, "animTime_Scroll", form, new ScrollEventArgs(ScrollEventType.EndScroll, 4));
				Assert.Equal("  Time: 4", Ui.Text(form, "frameNum"));
				time.Value = 3;
				// An end mark at 3 and a start mark at 1 crop the bar to 1..3, and a second crop
				// restores 0..5.
				Ui.Click(form, "delEndBtn_Click");
				time.Value = 1;
				Ui.Click(form, "delStartBtn_Click");
				Ui.Click(form, "cropAnimationBtn_Click");
				Assert.Equal(new[] { 1, 3 }, new[] { time.Minimum, time.Maximum });
				Ui.Click(form, "cropAnimationBtn_Click");
				Assert.Equal(new[] { 0, 5 }, new[] { time.Minimum, time.Maximum });
				form.Dispose();
			});
		}

		[Fact]
		public void AVertexAnimatedMeshShowsAndPlaysItsFrames()
		{
			Ui.Run(() =>
			{
				Form1 form = Open(out string path);
				// mesh_a has four extra frames, so the bar runs 0..4, with 0 as the base frame and
				// frame 2 at time 20, as Sample.Mesh writes it.
				Ui.Select(form, 0, 1);
				ScrollBar time = Ui.Get<ScrollBar>(form, "animTime");
				Assert.True(time.Visible);
				Assert.Equal(4, time.Maximum);
				Ui.Call(form, "animTime_Scroll", form, new ScrollEventArgs(ScrollEventType.EndScroll, 0));
				Assert.Equal("  Frame: 0 - Base Frame", Ui.Text(form, "frameNum"));
				time.Value = 2;
				Ui.Call(form, "animTime_Scroll", form, new ScrollEventArgs(ScrollEventType.EndScroll, 2));
				Assert.Equal("  Frame: 2 - Time: 20", Ui.Text(form, "frameNum"));
				Ui.Get<CheckBox>(form, "play_btn").Checked = true;
				int[] expected = { 3, 4, 3, 4 };
				// Playing from frame 2 goes to 3, then 4, then wraps to 3 rather than to the base
				// frame.
				foreach (int frame in expected)
				{
					Ui.Click(form, "timer_Tick");
					Assert.Equal(frame, time.Value);
				}
				Ui.Select(form, 0, 0);
				// mesh_b has no extra frames, so the bar hides.
				Assert.False(time.Visible);
				form.Dispose();
			});
		}
	}
}
