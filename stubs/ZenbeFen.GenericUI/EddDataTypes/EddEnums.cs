// Stand-in for the GenericUI framework's EDD data type enums.
namespace ZenbeFen.GenericUI.EddDataTypes
{
    /// <summary>
    /// Kind of an EDD entity.
    /// </summary>
    public enum EddEntityType
    {
        Variable,
        Menu,
        Method,
        WaoGroup,
        ResponseCodes,
        Command,
        Graph,
        Reference
    }

    /// <summary>
    /// Whether a menu works on the device's values or on the offline data.
    /// </summary>
    public enum EddAccessType
    {
        None,
        eatONLINE,
        eatOFFLINE
    }

    [System.Flags]
    public enum EddMenuItemQualifiers
    {
        None = 0,
        Assumed = 1,
        Exit = 2,
        FirstRowOnly = 4,
        Hidden = 8,
        InHierarchy = 16,
        Read = 32,
        Skip = 64
    }

    public enum EddWaveFormType
    {
        vwsUnknown,
        vwsVertical,
        vwsXYY,
        vwsXYX
    }

    /// <summary>
    /// Kind of a line drawn for a graph source.
    /// </summary>
    public enum EddLineKind
    {
        Solid
    }

    /// <summary>
    /// EDD width and height sizes, smallest first; the values 0 to 6 index the pixel tables of EddSize.
    /// </summary>
    public enum EddSizeType
    {
        XXSmall = 0,
        XSmall = 1,
        Small = 2,
        Medium = 3,
        Large = 4,
        XLarge = 5,
        XXLarge = 6
    }
}
