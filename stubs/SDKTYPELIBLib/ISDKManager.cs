// Stand-in for the SDK type library: the SDK manager and the device description information it gives.
namespace SDKTYPELIBLib
{
    public enum enumSDKAccessType
    {
        SDKAccessTypeRead
    }

    /// <summary>
    /// The SDK manager of a DTM, as its modules see it.
    /// </summary>
    public interface ISDKManager
    {
        ISDKDDInformation DDInformation { get; }
        ISDKDDObjectID GetObjectID(enumSDKAccessType access, string objectName);
        ISDKObjectObserver GetObjectObserver(ISDKDDObjectID objectId);
    }

    /// <summary>
    /// Information on the device description the SDK manager works on.
    /// </summary>
    public interface ISDKDDInformation
    {
        int ManufacturerID { get; }
        int DeviceID { get; }
        int DeviceVersion { get; }
        string DDLVersion { get; }
        string DataPath { get; }
        string LanguageIdentifier { get; }
        string CompilationTime { get; }
    }

    /// <summary>
    /// Identifies an object of the device description.
    /// </summary>
    public interface ISDKDDObjectID
    {
    }

    /// <summary>
    /// Messages to the user.
    /// </summary>
    public interface ISDKUserInteraction
    {
        void ErrorMessage(string moduleId, string message);
    }
}
