/*
 * Names five gradient layouts: vertical, horizontal, their centered forms, and diagonal.
 */
namespace TalbeRa.Component
{
    public enum GradientMode
    {
        Vertical,
        VerticalCenter,
        Horizontal,
        HorizontalCenter,
        Diagonal
    }
}
