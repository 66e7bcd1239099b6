// Stand-in for the SDK type library: the SDK manager and the device description information it gives.
namespace SDKTYPELIBLib
{
    /// <summary>
    /// The SDK manager of a DTM, as its modules see it.
    /// </summary>
    public interface ISDKManager
    {
        ISDKDDInformation DDInformation { get; }
    }

    /// <summary>
    /// Information on the device description the SDK manager works on.
    /// </summary>
    public interface ISDKDDInformation
    {
        int DeviceVersion { get; }
    }
}
