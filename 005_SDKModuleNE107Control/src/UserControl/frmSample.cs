namespace SDKModule.NE107Control.UserControl
{
    /// <summary>
    /// Classification according to NE107.
    /// </summary>
    enum enNE107Classification
    {
        Good = 0,
        MaintenanceRequired = 1,
        /// <summary>
        /// Failure is declared out of numeric order; code should compare by value, not declaration
        /// position.
        /// </summary>
        Failure = 4,
        OutOfSpecification = 2,
        FunctionCheck = 3,
        /// <summary>
        /// Unknown uses 255, outside the 0 to 4 range of real states.
        /// </summary>
        Unknown = 255,
    }

    enum enImageSize
    {
        Small = 0,
        Big = 1
    }
}
