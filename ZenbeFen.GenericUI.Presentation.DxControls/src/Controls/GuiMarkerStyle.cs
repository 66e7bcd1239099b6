namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
    /// <summary>
    /// GuiMarkerStyle is the style of marker in line series.
    /// </summary>
    public enum GuiMarkerStyle
    {
        /// <summary>
        /// Square marker
        /// </summary>
        Square,

        /// <summary>
        /// Diamond marker
        /// </summary>
        Diamond,

        /// <summary>
        /// Circle marker
        /// </summary>
        Circle,

        /// <summary>
        /// TriangleUp marker
        /// </summary>
        TriangleUp,

        /// <summary>
        /// TriangleDown marker
        /// </summary>
        TriangleDown,

        /// <summary>
        /// TriangleRight marker
        /// </summary>
        TriangleRight,

        /// <summary>
        /// TriangleLeft marker
        /// </summary>
        TriangleLeft

    }
}
