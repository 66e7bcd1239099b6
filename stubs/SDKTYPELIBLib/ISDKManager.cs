// Stand-in for the SDK type library: the SDK manager and the device description information it gives.
namespace SDKTYPELIBLib
{
    /// <summary>
    /// Which data an object id reaches: reading the device, the device's values, or the offline
    /// data set.
    /// </summary>
    public enum enumSDKAccessType
    {
        SDKAccessTypeRead,
        SDKAccessTypeOnline,
        SDKAccessTypeOffline
    }

    /// <summary>
    /// The SDK manager of a DTM, as its modules see it.
    /// </summary>
    public interface ISDKManager
    {
        ISDKDDInformation DDInformation { get; }

        /// <summary>
        /// The user role the frame gave the DTM, numbered from observer (0) to administrator (4).
        /// </summary>
        int UserRole { get; }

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

    public interface ISDKDDInformation3 : ISDKDDInformation
    {
        string DtmDescription { get; }
        string Manufacturer { get; }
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
        bool PrivateDialogEnabled();
    }

    public enum enumSDKDDObjectType
    {
        DD_OBJECT_TYPE_VAR
    }

    /// <summary>
    /// An attribute value that names another object instead of holding the value itself.
    /// </summary>
    public interface ISDKDDObjectReference
    {
        enumSDKDDObjectType Type { get; }
        string Name { get; }
    }
}
