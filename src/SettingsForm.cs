/*
 * A modal dialog that edits a native SettingsInfo. Prompt copies the record's fields into the
 * controls, shows the form, and on OK copies them back; Cancel leaves the record unchanged. The
 * background button keeps the chosen colour as its own BackColor, which is the value written back.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRFEdit
{
	/// <summary>The modal settings dialog: every field of SettingsInfo.</summary>
	public class SettingsForm : Form
	{
		private TextBox path = new TextBox();
		private TextBox module = new TextBox();
		private CheckBox autoImport = new CheckBox { Text = "Import module resources" };
		private CheckBox buttons = new CheckBox { Text = "Swap mouse buttons" };
		private CheckBox importCoords = new CheckBox { Text = "Swap Y and Z on import" };
		private CheckBox exportCoords = new CheckBox { Text = "Swap Y and Z on export" };
		private Button background = new Button { Text = "Background colour..." };

		private SettingsForm()
		{
			Control[] rows = { new Label { Text = "Game folder" }, path, new Label { Text = "Module" }, module, autoImport, buttons, importCoords, exportCoords, background };
			for (int i = 0; i < rows.Length; i++)
			{
				// Rows stack 26 pixels apart from y = 10, so the ninth row sits at 218, above the
				// OK and Cancel buttons at 250.
				rows[i].SetBounds(10, 10 + i * 26, 260, 22);
				Controls.Add(rows[i]);
			}
			background.Click += (s, e) =>
			{
				ColorDialog dialog = new ColorDialog { Color = background.BackColor };
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					background.BackColor = dialog.Color;
				}
			};
			// Buttons with a DialogResult close the modal form with that result, and AcceptButton
			// and CancelButton bind Enter and Escape to them.
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(110, 250) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 250) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(280, 285);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Text = "Settings";
		}

		/// <summary>Edits *s; returns 0 on OK after writing the fields back, 1 on Cancel.</summary>
		public static unsafe int Prompt(SettingsInfo* s)
		{
			// using disposes the form on both the OK and the Cancel path.
			using (SettingsForm form = new SettingsForm())
			{
				form.path.Text = s->path.ToString();
				form.module.Text = s->module.ToString();
				form.autoImport.Checked = s->autoImport;
				form.buttons.Checked = s->swapButtons;
				form.importCoords.Checked = s->importCoords;
				form.exportCoords.Checked = s->exportCoords;
				// bgCol is packed ARGB, read here with FromArgb and written back with ToArgb.
				form.background.BackColor = Color.FromArgb(s->bgCol);
				if (form.ShowDialog() != DialogResult.OK)
				{
					return 1;
				}
				s->path.assign(form.path.Text);
				s->module.assign(form.module.Text);
				s->autoImport = form.autoImport.Checked;
				s->swapButtons = form.buttons.Checked;
				s->importCoords = form.importCoords.Checked;
				s->exportCoords = form.exportCoords.Checked;
				s->bgCol = form.background.BackColor.ToArgb();
				return 0;
			}
		}
	}
}
