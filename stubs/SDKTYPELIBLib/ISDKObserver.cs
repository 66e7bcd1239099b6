// Stand-in for the SDK type library: observers of the attributes of device description objects.
namespace SDKTYPELIBLib
{
    public enum enumSDKStdAttributeObserver
    {
        StdElementValue,
        StdElementValidity,
        StdElementAvailability,
        StdElementList
    }

    public interface ISDKObjectObserver
    {
        ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver idStdAttributeObserver);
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
