namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    /// <summary>
    /// Interval style
    /// </summary>
    public enum IntervalStyle
    {
        /// <summary>
        /// display interval in millisecond
        /// </summary>
        Millisecond,
        /// <summary>
        /// display interval in second
        /// </summary>
        Second,
        /// <summary>
        /// display interval in minute
        /// </summary>
        Minute,
        /// <summary>
        /// display interval in hour
        /// </summary>
        Hour,
        /// <summary>
        /// display interval in day
        /// </summary>
        Day
    }
}
