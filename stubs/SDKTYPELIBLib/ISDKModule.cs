// Stand-in for the SDK type library: the module contract and its enums.
namespace SDKTYPELIBLib
{
    public enum enumSDKConnectionState
    {
        SDKNotConnected,
        SDKOnline
    }

    public enum enumSDKQueryDisconnectResult
    {
        SDKQueryDisconnectCanClose
    }

    /// <summary>
    /// A module of the DTM's user interface, created and driven by its host.
    /// </summary>
    public interface ISDKModule
    {
        void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager);
        void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus);
        bool OnIdle(int lCount);
        enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID);
        enumSDKQueryDisconnectResult QueryDisconnect();
        void Disconnect();
        void LockGUI();
        void UnlockGUI();
        void OnLanguageIDChange(string bstrNewLanguageID);
        bool OnFdtPrint(ref string xmlDocument);
        bool OnPrint(ref object PrintData, int lType);
        object GetPersistentData();
        void SetPersistentData(object varData);
        object GetModuleKey();
    }
}
