/*
 * Builds a modal dialog of skeleton import options: multi-select bone and frame lists plus option
 * checkboxes. These controls are public so the caller can fill and read them directly. Import
 * closes the dialog with OK and Cancel closes it with Cancel. The ListView copies start hidden.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	public class SkeletonImport : Form
	{
		private Label label1;

		private Label label2;

		private Button importBtn;

		public CheckBox importMesh;

		public CheckBox createFrames;

		private Button cancelBtn;

		public CheckBox newPoses;

		public CheckBox removeExisting;

		public ListView frameList0;

		public ListView boneList0;

		private ColumnHeader columnHeader1;

		private ColumnHeader columnHeader2;

		public ListBox frameList;

		public ListBox boneList;

		public CheckBox lastFrameRef;

		public CheckBox bonePositions;

		public CheckBox animPos;

		private Container components;

		/// <summary>
		/// If layout setup throws, the partly built form is disposed before the exception
		/// propagates.
		/// </summary>
		public SkeletonImport()
		{
			try
			{
				InitializeComponent();
			}
			catch
			{
				base.Dispose(disposing: true);
				throw;
			}
		}

		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		private void InitializeComponent()
		{
			label1 = new Label();
			label2 = new Label();
			importBtn = new Button();
			importMesh = new CheckBox();
			createFrames = new CheckBox();
			cancelBtn = new Button();
			newPoses = new CheckBox();
			removeExisting = new CheckBox();
			frameList0 = new ListView();
			columnHeader1 = new ColumnHeader();
			boneList0 = new ListView();
			columnHeader2 = new ColumnHeader();
			frameList = new ListBox();
			boneList = new ListBox();
			lastFrameRef = new CheckBox();
			bonePositions = new CheckBox();
			animPos = new CheckBox();
			SuspendLayout();
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 22);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(40, 13);
			label1.TabIndex = 2;
			label1.Text = "Bones:";
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(192, 22);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(44, 13);
			label2.TabIndex = 3;
			label2.Text = "Frames:";
			importBtn.DialogResult = DialogResult.OK;
			importBtn.Location = new System.Drawing.Point(223, 466);
			importBtn.Name = "importBtn";
			importBtn.Size = new System.Drawing.Size(70, 27);
			importBtn.TabIndex = 4;
			importBtn.Text = "Import";
			importBtn.UseVisualStyleBackColor = true;
			importMesh.AutoSize = true;
			importMesh.Enabled = false;
			importMesh.Location = new System.Drawing.Point(153, 409);
			importMesh.Name = "importMesh";
			importMesh.Size = new System.Drawing.Size(83, 17);
			importMesh.TabIndex = 5;
			importMesh.Text = "Import mesh";
			importMesh.UseVisualStyleBackColor = true;
			createFrames.AutoSize = true;
			createFrames.Checked = true;
			createFrames.CheckState = CheckState.Checked;
			createFrames.Location = new System.Drawing.Point(12, 409);
			createFrames.Name = "createFrames";
			createFrames.Size = new System.Drawing.Size(114, 17);
			createFrames.TabIndex = 6;
			createFrames.Text = "Create new frames";
			createFrames.UseVisualStyleBackColor = true;
			cancelBtn.DialogResult = DialogResult.Cancel;
			cancelBtn.Location = new System.Drawing.Point(298, 466);
			cancelBtn.Name = "cancelBtn";
			cancelBtn.Size = new System.Drawing.Size(71, 27);
			cancelBtn.TabIndex = 7;
			cancelBtn.Text = "Cancel";
			cancelBtn.UseVisualStyleBackColor = true;
			newPoses.AutoSize = true;
			newPoses.Checked = true;
			newPoses.CheckState = CheckState.Checked;
			newPoses.Location = new System.Drawing.Point(12, 432);
			newPoses.Name = "newPoses";
			newPoses.Size = new System.Drawing.Size(111, 17);
			newPoses.TabIndex = 8;
			newPoses.Text = "Create new poses";
			newPoses.UseVisualStyleBackColor = true;
			removeExisting.AutoSize = true;
			removeExisting.Checked = true;
			removeExisting.CheckState = CheckState.Checked;
			removeExisting.Location = new System.Drawing.Point(12, 386);
			removeExisting.Name = "removeExisting";
			removeExisting.Size = new System.Drawing.Size(135, 17);
			removeExisting.TabIndex = 9;
			removeExisting.Text = "Remove existing poses";
			removeExisting.UseVisualStyleBackColor = true;
			frameList0.Columns.AddRange(new ColumnHeader[1]
			{
				columnHeader1
			});
			frameList0.HeaderStyle = ColumnHeaderStyle.None;
			frameList0.Location = new System.Drawing.Point(197, 98);
			frameList0.Name = "frameList0";
			frameList0.ShowGroups = false;
			frameList0.Size = new System.Drawing.Size(174, 256);
			frameList0.TabIndex = 10;
			frameList0.UseCompatibleStateImageBehavior = false;
			frameList0.View = View.Details;
			frameList0.Visible = false;
			boneList0.Columns.AddRange(new ColumnHeader[1]
			{
				columnHeader2
			});
			boneList0.HeaderStyle = ColumnHeaderStyle.None;
			boneList0.Location = new System.Drawing.Point(12, 98);
			boneList0.Name = "boneList0";
			boneList0.Size = new System.Drawing.Size(174, 253);
			boneList0.TabIndex = 11;
			boneList0.UseCompatibleStateImageBehavior = false;
			boneList0.View = View.Details;
			boneList0.Visible = false;
			frameList.FormattingEnabled = true;
			frameList.Location = new System.Drawing.Point(197, 38);
			frameList.Name = "frameList";
			frameList.SelectionMode = SelectionMode.MultiExtended;
			frameList.Size = new System.Drawing.Size(173, 342);
			frameList.TabIndex = 12;
			boneList.FormattingEnabled = true;
			boneList.Location = new System.Drawing.Point(12, 38);
			boneList.Name = "boneList";
			boneList.SelectionMode = SelectionMode.MultiExtended;
			boneList.Size = new System.Drawing.Size(173, 342);
			boneList.TabIndex = 13;
			lastFrameRef.AutoSize = true;
			lastFrameRef.Checked = true;
			lastFrameRef.CheckState = CheckState.Checked;
			lastFrameRef.Location = new System.Drawing.Point(12, 478);
			lastFrameRef.Name = "lastFrameRef";
			lastFrameRef.Size = new System.Drawing.Size(90, 17);
			lastFrameRef.TabIndex = 14;
			lastFrameRef.Text = "Last frame ref";
			lastFrameRef.UseVisualStyleBackColor = true;
			bonePositions.AutoSize = true;
			bonePositions.Location = new System.Drawing.Point(12, 455);
			bonePositions.Name = "bonePositions";
			bonePositions.Size = new System.Drawing.Size(126, 17);
			bonePositions.TabIndex = 15;
			bonePositions.Text = "Import bone positions";
			bonePositions.UseVisualStyleBackColor = true;
			animPos.AutoSize = true;
			animPos.Location = new System.Drawing.Point(153, 386);
			animPos.Name = "animPos";
			animPos.Size = new System.Drawing.Size(147, 17);
			animPos.TabIndex = 16;
			animPos.Text = "Import animation positions";
			animPos.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(383, 505);
			base.Controls.Add(animPos);
			base.Controls.Add(bonePositions);
			base.Controls.Add(lastFrameRef);
			base.Controls.Add(boneList);
			base.Controls.Add(frameList);
			base.Controls.Add(boneList0);
			base.Controls.Add(frameList0);
			base.Controls.Add(removeExisting);
			base.Controls.Add(newPoses);
			base.Controls.Add(cancelBtn);
			base.Controls.Add(createFrames);
			base.Controls.Add(importMesh);
			base.Controls.Add(importBtn);
			base.Controls.Add(label2);
			base.Controls.Add(label1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.Name = "SkeletonImport";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.Text = "Skeleton Import";
			ResumeLayout(performLayout: false);
			PerformLayout();
		}

		/// <summary>
		/// The base form is disposed in the finally block, even when disposing the components
		/// fails.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
					return;
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			base.Dispose(disposing: false);
		}
	}
}
