#region	Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace TalbeRa.Component.Dialogs {

	/// <summary>
	/// Modal message box drawn with a <see cref="Style"/>: the image at the left, the text, the
	/// buttons in a strip of the secondary colour. Show returns the <see cref="Results"/> value of
	/// the pressed button (<see cref="DialogResult.Cancel"/> when closed from the title bar).
	/// </summary>
	public static class MsgBox {

		#region	Enums

		/// <summary>
		/// Buttons of the message box
		/// </summary>
		public enum Buttons {
			OK,
			YesNo
		}

		/// <summary>
		/// Image of the message box: the image resource of the style with the same name
		/// </summary>
		public enum Icon {
			Error,
			Question
		}

		#endregion

		#region	Methods

		public static DialogResult Show(string text, string caption, Buttons buttons, Style style) {
			return Show(null, text, caption, buttons, null, null, style);
		}

		public static DialogResult Show(string text, string caption, Buttons buttons, Icon icon, Style style) {
			return Show(null, text, caption, buttons, icon.ToString(), null, style);
		}

		public static DialogResult Show(string text, string caption, Buttons buttons, string image, Style style) {
			return Show(null, text, caption, buttons, image, null, style);
		}

		public static DialogResult Show(string text, string caption, Buttons buttons, string image, string icon, Style style) {
			return Show(null, text, caption, buttons, image, icon, style);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, Buttons buttons, Style style) {
			return Show(owner, text, caption, buttons, null, null, style);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, Buttons buttons, Icon icon, Style style) {
			return Show(owner, text, caption, buttons, icon.ToString(), null, style);
		}

		/// <summary>
		/// Shows the message box; image and icon are resource names of the style (null or missing
		/// resource: none), a null style draws with the defaults
		/// </summary>
		public static DialogResult Show(IWin32Window owner, string text, string caption, Buttons buttons, string image, string icon, Style style) {
			if (style == null) {
				style = new Style();
			}

			using (Form form = new Form()) {
				form.Name = "MsgBox";
				form.Text = caption;
				form.AutoScaleMode = AutoScaleMode.None;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;
				form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
				form.BackColor = style.PrimaryBackColor;
				form.ForeColor = style.ForeColor;
				form.Font = style.SelectedFont;
				form.ShowIcon = icon != null && style.GetIconResource(icon) != null;
				if (form.ShowIcon) {
					form.Icon = style.GetIconResource(icon);
				}

				Point at = new Point(style.Space.Width, style.Space.Height);
				PictureBox picture = new PictureBox();
				picture.Image = image == null ? null : style.GetImageResource(image);
				if (picture.Image != null) {
					picture.SizeMode = PictureBoxSizeMode.Zoom;
					picture.Size = style.ImageSize.IsEmpty ? picture.Image.Size : style.ImageSize;
					picture.Location = at;
					form.Controls.Add(picture);
					at.X = picture.Right + style.Space.Width;
				}

				Label label = CreateLabel(text, style);
				label.AutoSize = false;
				label.Size = TextRenderer.MeasureText(text, style.SelectedFont, new Size(style.MaxWidth - at.X - style.Space.Width, 0), TextFormatFlags.WordBreak);
				int height = Math.Max(label.Height, picture.Image != null ? picture.Height : 0);
				label.Location = new Point(at.X, at.Y + (height - label.Height) / 2);
				form.Controls.Add(label);

				Button[] list = buttons == Buttons.YesNo
					? new Button[] { CreateButton("Yes", Results.Yes, style), CreateButton("No", Results.No, style) }
					: new Button[] { CreateButton("OK", Results.Ok, style) };
				Panel strip = new Panel();
				strip.BackColor = style.SecondaryBackColor;
				strip.Height = list[0].Height + style.Space.Height;
				strip.Dock = DockStyle.Bottom;
				int width = style.Space.Width;
				foreach (Button b in list) {
					width += b.Width + style.Space.Width;
				}
				width = Math.Max(style.MinWidth, Math.Max(width, label.Right + style.Space.Width));
				int left = width;
				for (int i = list.Length - 1; i >= 0; i--) {
					left -= list[i].Width + style.Space.Width;
					list[i].Location = new Point(left, style.Space.Height / 2);
					strip.Controls.Add(list[i]);
				}
				form.Controls.Add(strip);
				form.AcceptButton = list[0];
				form.CancelButton = list[list.Length - 1];
				form.ClientSize = new Size(width, at.Y + height + style.Space.Height + strip.Height);

				return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
			}
		}

		/// <summary>
		/// A label in the font and colour of the style, sized to its text
		/// </summary>
		internal static Label CreateLabel(string text, Style style) {
			Label l = new Label();
			l.Text = text;
			l.Font = style.SelectedFont;
			l.ForeColor = style.ForeColor;
			l.BackColor = Color.Transparent;
			l.TextAlign = ContentAlignment.MiddleLeft;
			l.Size = TextRenderer.MeasureText(text, style.SelectedFont);
			return l;
		}

		/// <summary>
		/// A button of the style: the image resource named after the text (spaces as '_') when the
		/// style has graphics buttons and the resource, else the text in the font of the style
		/// </summary>
		internal static Button CreateButton(string text, DialogResult result, Style style) {
			Button b = new Button();
			b.Name = text.Replace(' ', '_');
			b.DialogResult = result;
			b.Cursor = Cursors.Hand;
			b.TabStop = false;
			if (style.GraphicsButton && style.ResourceExist(b.Name)) {
				b.FlatStyle = FlatStyle.Flat;
				b.FlatAppearance.BorderSize = 0;
				b.FlatAppearance.MouseDownBackColor = b.FlatAppearance.MouseOverBackColor = Color.Transparent;
				b.BackColor = Color.Transparent;
				b.Image = style.GetImageResource(b.Name);
				b.Size = style.ButtonSize.IsEmpty ? new Size(b.Image.Width + 3, b.Image.Height + 3) : style.ButtonSize;
			} else {
				Size size = TextRenderer.MeasureText(text, style.SelectedFont);
				b.Text = text;
				b.Font = style.SelectedFont;
				b.ForeColor = style.ForeColor;
				b.UseVisualStyleBackColor = true;
				b.Size = style.ButtonSize.IsEmpty ? new Size(Math.Max(size.Width + 10, 75), size.Height + 10) : style.ButtonSize;
			}
			return b;
		}

		#endregion
	}
}
