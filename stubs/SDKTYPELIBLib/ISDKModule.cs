// Stand-in for the SDK type library: the module contract and its enums.
namespace SDKTYPELIBLib
{
    public enum enumSDKConnectionState
    {
        SDKNotConnected = 0,
        vcoNOTCONNECTED = 0,
        SDKOnline = 1
    }

    /// <summary>
    /// A module's answer when asked to disconnect: it can close, it vetoes, or the frame is to ask
    /// again.
    /// </summary>
    public enum enumSDKQueryDisconnectResult
    {
        SDKQueryDisconnectCanClose = 0,
        enumSDKQS_OK = 0,
        enumSDKQS_VETO = 1,
        enumSDKQS_VETOCANTRY = 2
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
