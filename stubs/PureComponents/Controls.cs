// Stands in for PureComponents.EntrySet.Controls: each control is the Windows Forms control that does the same
// job, plus the members the UltraTorrent designer code sets. Written from those callers only.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PureComponents.EntrySet.Controls
{
    /// <summary>
    /// A label that paints its text with Style.Font and Style.ForeColor, underlined while Underline is set.
    /// </summary>
    public class Label : System.Windows.Forms.Label, ISupportInitialize
    {
        private bool _Underline;

        public LabelStyle Style { get; set; } = new LabelStyle();

        public bool Underline
        {
            get { return _Underline; }
            set { _Underline = value; Invalidate(); }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            Font font = Style.Font ?? Font;
            int align = (int)TextAlign;
            using (SolidBrush brush = new SolidBrush(Style.ForeColor.IsEmpty ? ForeColor : Style.ForeColor))
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.Alignment = (align & 0x111) != 0 ? StringAlignment.Near : (align & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Far;
                format.LineAlignment = align < 0x10 ? StringAlignment.Near : align < 0x100 ? StringAlignment.Center : StringAlignment.Far;
                format.Trimming = StringTrimming.EllipsisCharacter;
                e.Graphics.DrawString(Text, font, brush, ClientRectangle, format);
                if (_Underline)
                {
                    // A line under the text: Mono does not draw the underline of an underlined font.
                    float width = Math.Min(ClientSize.Width, e.Graphics.MeasureString(Text, font).Width);
                    float height = font.GetHeight(e.Graphics);
                    float x = (ClientSize.Width - width) * (int)format.Alignment / 2f;
                    float y = (ClientSize.Height - height) * (int)format.LineAlignment / 2f;
                    e.Graphics.FillRectangle(brush, x, y + height - 2, width, 1);
                }
            }
        }
    }

    /// <summary>A panel; its children stay in its own Controls, so they are found by name.</summary>
    public class ContainerPanel : Panel
    {
        public ContainerPanelBorder Border { get; set; }
        public ContainerPanelStyle Style { get; set; }
        public bool LockSubcontrols { get; set; }
    }

    public class GroupBox : System.Windows.Forms.GroupBox
    {
        public GroupBoxStyle Style { get; set; }
    }

    /// <summary>A tab control whose Pages keep the order in which the designer lists them.</summary>
    public class TabControl : System.Windows.Forms.TabControl, ISupportInitialize
    {
        public TabControl()
        {
            Pages = new PageCollection(this);
        }

        public PageCollection Pages { get; }
        public TabControlStyle Style { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public class PageCollection
        {
            private readonly TabControl _Owner;

            internal PageCollection(TabControl owner)
            {
                _Owner = owner;
            }

            /// <summary>Adds the pages in order; a page already added through Controls is not added again.</summary>
            public void AddRange(TabPage[] pages)
            {
                foreach (TabPage page in pages)
                {
                    if (!_Owner.TabPages.Contains(page))
                        _Owner.TabPages.Add(page);
                }
            }
        }
    }

    public class TabPage : System.Windows.Forms.TabPage
    {
        public TabControlStyle Style { get; set; }
    }

    public class Button : System.Windows.Forms.Button, ISupportInitialize
    {
        public string Description { get; set; }
        public ButtonStyle Style { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// A text box. MaxLength is kept but not passed to the TextBox: the designer gives the read-only source box
    /// MaxLength 1, and the code then sets a full path into it.
    /// </summary>
    public class EditBox : TextBox, ISupportInitialize
    {
        public string Description { get; set; }
        public string HintText { get; set; }
        public EditBoxMark LeftMark { get; } = new EditBoxMark();
        public EditBoxMark RightMark { get; } = new EditBoxMark();
        public char MaskInputChar { get; set; }
        public new int MaxLength { get; set; }
        public ScreenTip ScreenTip { get; set; }
        public StickyLabel StickyLabel { get; set; }
        public EditBoxStyle Style { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A rich text box; TextFormatted is its plain text.</summary>
    public class RichEditBox : RichTextBox, ISupportInitialize
    {
        public string TextFormatted
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Description { get; set; }
        public ScreenTip ScreenTip { get; set; }
        public StickyLabel StickyLabel { get; set; }
        public RichEditBoxStyle Style { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class CheckBox : System.Windows.Forms.CheckBox
    {
        public string Description { get; set; }
        public CheckBoxStyle Style { get; set; }
    }
}
