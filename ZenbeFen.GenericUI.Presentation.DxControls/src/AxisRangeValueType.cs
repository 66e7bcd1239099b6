namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    /// <summary>
    /// Defines the value types the axes range properties. x y1 y2
    /// </summary>
    public enum AxisRangeValueType
    {
        /// <summary>
        /// Walue of minimum for given axis.
        /// </summary>
        Min,
        /// <summary>
        /// Value of maximum for given axis.
        /// </summary>
        Max
    }
}
