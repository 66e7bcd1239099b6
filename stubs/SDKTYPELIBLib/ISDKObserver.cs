// Stand-in for the SDK type library: observers of the attributes of device description objects.
namespace SDKTYPELIBLib
{
    /// <summary>
    /// The standard attributes an object's observers report: a variable's value, validity,
    /// availability and enumeration list, any object's label and help, a menu's style and items, a
    /// waveform's points, key points and line type, and an axis' minimum and maximum.
    /// </summary>
    public enum enumSDKStdAttributeObserver
    {
        StdElementValue = 0,
        NTV_VALUE_IND = 0,
        StdElementValidity,
        StdElementAvailability,
        StdElementList,
        LABEL_IND,
        HELP_IND,
        STYLE_IND,
        NTV_DD_MENU_ITEMS_IND,
        vsoSTDVarWaveLineDataObserver,
        vsoSTDVarWaveLineKeyPointObserver,
        vsoSTDVarWaveLineType,
        MIN_VALUE_IND,
        MAX_VALUE_IND
    }

    public interface ISDKObjectObserver
    {
        ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver idStdAttributeObserver);
        ISDKObserver GetAttributeObserver(string strProgID);
    }

    /// <summary>
    /// One attribute's observer: Attach answers a handle for Enable, Disable and Detach; while
    /// enabled, the callback gets the attribute's value with the id it was attached with.
    /// </summary>
    public interface ISDKObserver
    {
        int Attach(int observerId, ISDKObserverCallback callback);
        void Enable(int handle);
        void Disable(int handle);
        void Detach(int handle);
    }

    public interface ISDKObserverCallback
    {
        void Update(int hObserver, object varNewValue);
    }
}
