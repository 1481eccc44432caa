// Stands in for PureComponents.EntrySet: the enums and the style, binding and localization objects that the
// UltraTorrent designer code builds and assigns. Written from those callers only. The objects keep what the
// designer sets and nothing more: the stand-in controls do not paint with them.
using System.Drawing;

namespace PureComponents.EntrySet
{
    public enum FillStyle { Flat, Solid, VerticalFading }

    public enum UnderlineStyle { Solid }

    public class MarkStyle { }
}

namespace PureComponents.EntrySet.Controls
{
    public enum ContainerPanelBorder { All, None }

    public class LabelStyle
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color UnderlineColor { get; set; }
        public UnderlineStyle UnderlineStyle { get; set; }
        public Color BorderColor { get; set; }
        public Color FadeColor { get; set; }
        public Color BackColor { get; set; }
        public FillStyle FillStyle { get; set; }
    }

    public class ContainerPanelStyle
    {
        public Color BackColor { get; set; }
    }

    public class GroupBoxStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Font Font { get; set; }
        public GroupBoxHeaderStyle HeaderStyle { get; set; }
    }

    public class GroupBoxHeaderStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color FadeColor { get; set; }
    }

    public class TabControlStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color HeaderBackColor { get; set; }
        public Color HeaderForeColor { get; set; }
        public Color SelectedHeaderBackColor { get; set; }
        public Color SelectedHeaderForeColor { get; set; }
        public Font Font { get; set; }
        public FillStyle HeaderFillStyle { get; set; }
        public FillStyle SelectedHeaderFillStyle { get; set; }
        public TabButtonStyle TabButtonStyle { get; set; }
    }

    public class TabButtonStyle { }

    public class ButtonStyle
    {
        public Font Font { get; set; }
    }

    public class EditBoxStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        public FillStyle FillStyle { get; set; }
        public Font Font { get; set; }
        public ControlProgressStyle ProgressStyle { get; set; }
    }

    public class ControlProgressStyle
    {
        public Color BackColor { get; set; }
        public Color FadeColor { get; set; }
    }

    /// <summary>The object behind EditBox.LeftMark and RightMark.</summary>
    public class EditBoxMark
    {
        public MarkStyle Style { get; set; }
    }

    public class ScreenTip
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color FadeColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
    }

    public class StickyLabel { }

    public class RichEditBoxStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public FillStyle FillStyle { get; set; }
        public Font Font { get; set; }
    }

    public class CheckBoxStyle
    {
        public CheckSignStyle CheckStyle { get; set; }
        public CheckBoxLabelStyle LabelStyle { get; set; }
    }

    public class CheckSignStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
    }

    public class CheckBoxLabelStyle
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
    }
}

namespace PureComponents.EntrySet.Lists
{
    public enum LightGridColumnDataType { Int32, Number }

    public enum LightGridEditControlType { TextBox }

    public enum LightGridSelectionMode { Single, MultiExtended }

    public enum LightGridShadowMode { Full, Standard }

    public class LightGridColumnBinding
    {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public string ProgressBarValueMember { get; set; }
        public LightGrid Parent { get; set; }
    }

    public class LightGridProgressBarStyle
    {
        public Color BackColor { get; set; }
        public Color FadeColor { get; set; }
        public Color FillBackColor { get; set; }
        public Color FillFadeColor { get; set; }
        public Color ForeColor { get; set; }
        public FillStyle FillStyle { get; set; }
        public bool Visible { get; set; }
    }

    public class LightGridListBoxBinding { }

    public class LightGridColumnStyle { }

    public class LightGridImageResources { }

    public class LightGridLocalization
    {
        public LightGridLocalizationEditorValidation EditorValidation { get; set; }
        public LightGridLocalizationFilterMenu FilterMenu { get; set; }
        public LightGridLocalizationFilterRow FilterRow { get; set; }
        public LightGridLocalizationListNavigatorRow ListNavigatorRow { get; set; }
        public LightGridLocalizationTotalRow TotalRow { get; set; }
    }

    public class LightGridLocalizationEditorValidation { }

    public class LightGridLocalizationFilterMenu
    {
        public string FxRow { get; set; }
    }

    public class LightGridLocalizationFilterRow { }

    public class LightGridLocalizationListNavigatorRow { }

    public class LightGridLocalizationTotalRow { }

    public class LightGridStyle
    {
        public LightGridBackgroundStyle BackgroundStyle { get; set; }
        public LightGridBandStyle BandStyle { get; set; }
        public LightGridColumnHeaderStyle ColumnHeaderStyle { get; set; }
        public LightGridFilterStyle FilterStyle { get; set; }
        public LightGridFxRowStyle FxRowStyle { get; set; }
        public LightGridHeaderStyle GridHeaderStyle { get; set; }
        public LightGridInsertStyle InsertStyle { get; set; }
        public LightGridListNavigatorStyle ListNavigatorStyle { get; set; }
        public LightGridListStyle ListStyle { get; set; }
        public LightGridRowHeaderStyle RowHeaderStyle { get; set; }
        public LightGridStatusRowStyle StatusRowStyle { get; set; }
        public LightGridTotalRowStyle TotalRowStyle { get; set; }
    }

    public class LightGridBackgroundStyle
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
    }

    public class LightGridBandStyle { }

    public class LightGridColumnHeaderStyle
    {
        public Color BackColor { get; set; }
        public Color FadeColor { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public int Height { get; set; }
        public Color LineColor { get; set; }
    }

    public class LightGridFilterStyle { }

    public class LightGridFxRowStyle
    {
        public Color FxForeColor { get; set; }
    }

    public class LightGridHeaderStyle
    {
        public int Height { get; set; }
    }

    public class LightGridInsertStyle
    {
        public Color LineColor { get; set; }
    }

    public class LightGridListNavigatorStyle { }

    public class LightGridListStyle
    {
        public Color AlternatingRowBackColor { get; set; }
        public Font Font { get; set; }
        public Color RowBackColor { get; set; }
        public int RowHeight { get; set; }
        public Color SelectionBackColor { get; set; }
        public Color SelectionBorderColor { get; set; }
        public Color SelectionFadeColor { get; set; }
        public Color TrackingBackColor { get; set; }
    }

    public class LightGridRowHeaderStyle { }

    public class LightGridStatusRowStyle { }

    public class LightGridTotalRowStyle
    {
        public int Width { get; set; }
    }
}
