namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
    /// <summary>
    /// Type of drawing
    /// </summary>
    public enum GuiPlotDrawType
    {
        /// <summary>
        /// Unknown draw type
        /// </summary>
        Unknown,

        /// <summary>
        /// Drawing grapgh
        /// </summary>
        Graph,

        /// <summary>
        /// Drawing strip
        /// </summary>
        Strip,

        /// <summary>
        /// Drawing scope
        /// </summary>
        Scope,

        /// <summary>
        /// Drawing sweep
        /// </summary>
        Sweep
    }
}
