// Stand-in for the GenericUI framework's EDD data type interfaces.
using System;
using System.Drawing;

namespace ZenbeFen.GenericUI.EddDataTypes
{
    /// <summary>
    /// Reference to a named entity of a given type.
    /// </summary>
    public interface IEddEntityRef : IComparable
    {
        string EntityName { get; }
        EddEntityType EntityType { get; }
    }

    /// <summary>
    /// One entry of an enumeration.
    /// </summary>
    public interface IEddEnumItem : IComparable
    {
        object Value { get; }
        string Label { get; }
        string Help { get; }
        Image Icon { get; }
    }

    /// <summary>
    /// Line kind and data index of a graph source.
    /// </summary>
    public interface IEddLineType : IComparable
    {
        EddLineKind Kind { get; }
        int DataIndex { get; }
    }

    /// <summary>
    /// Member of a collection-like entity.
    /// </summary>
    public interface IEddMember : IComparable
    {
        string Label { get; }
        string Help { get; }
        string EntityName { get; }
        EddEntityType EntityType { get; }
    }

    /// <summary>
    /// Range of valid values, optionally with a pattern.
    /// </summary>
    public interface IEddRangeInterval : IComparable
    {
        object Min { get; }
        object Max { get; }
        bool IsRegularExpression { get; }
        bool IsValueInRange(object value);
        bool IsValueInRange(object value, out bool isRegularExpressionMatch);
    }

    /// <summary>
    /// EDD dialog size.
    /// </summary>
    public interface IEddSize : IComparable
    {
        EddSizeType Width { get; }
        EddSizeType Height { get; }
        Size ToSize();
    }

    /// <summary>
    /// One item of a menu: an entity, a static text or a layout break.
    /// </summary>
    public interface IEddMenuItem : IComparable
    {
    }

    /// <summary>
    /// One point of a waveform.
    /// </summary>
    public interface IEddWaveFormPoint
    {
        double X { get; }
        double Y { get; }
    }

    /// <summary>
    /// A variable's value together with the value the device works with.
    /// </summary>
    public interface IEddVariableValue
    {
        object NativeValue { get; }
    }

    /// <summary>
    /// The display style of a menu.
    /// </summary>
    public interface IEddStyleInfo
    {
        bool IsPage { get; }
    }
}
