// Stand-in for the EDD interpreter's value and index types.
using System;

namespace Types
{
    public enum eOnOfflineIdx
    {
        eIndexOffline,
        eIndexOnline,
        OfflineAndOnline
    }

    public enum eTLOKind
    {
        ekUndefined,
        ekParameter,
        ekMenu,
        ekMethod,
        ekGroup
    }

    public enum eParamAttrIndex : short
    {
        paiLabel = 1,
        paiDescription = 2
    }

    public enum eVarAttrIndex : short
    {
        viParamElements = 3
    }

    public enum eMenuAttrIndex : short
    {
        maiLabel = 1,
        maiDescription = 2,
        maiItems = 3
    }

    public enum eMethAttrIndex : short
    {
        meaiLabel = 1,
        meaiDescription = 2
    }

    public enum eGroupAttrIndex : short
    {
        gaiLabel = 1,
        gaiDescription = 2
    }

    [Flags]
    public enum tListItemFlags
    {
        IF_ViewRead = 1
    }

    public enum tAttributeFlags
    {
    }

    public enum tParamFlags
    {
    }

    /// <summary>
    /// Any value TriggerObserve answers.
    /// </summary>
    public interface IAttributeValueBase
    {
    }

    public interface IParamValueString : IAttributeValueBase
    {
        string GetValueString();
    }

    public interface IAttrValueStringId : IAttributeValueBase
    {
        string GetValue();
    }

    public interface IAttrValueMenuItems : IAttributeValueBase
    {
        ushort GetItemCount();
        tListItemFlags GetItem_Flags(ushort index, DeviceDriverAccess.IDeviceDriver deviceDriver, eOnOfflineIdx dataSet);
        eTLOKind GetItemAttribute_Kind(ushort index);
        string GetItemAttribute_Name(ushort index);
    }

    public interface IAttrValueEnumList : IAttributeValueBase
    {
        ushort GetItemCount();
        uint GetItem_Value(ushort index);
        int GetItem_Label(ushort index);
    }
}
