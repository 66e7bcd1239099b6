namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
    /// <summary>
    /// Actual kind of gui plot button
    /// </summary>
    public enum GuiPlotButtonKind
    {
        /// <summary>
        /// Using trace line on graph
        /// </summary>
        Trace,

        /// <summary>
        /// Using zoom out
        /// </summary>
        ZoomOut,

        /// <summary>
        /// Get context-sensitive help
        /// </summary>
        Help
    }
}
