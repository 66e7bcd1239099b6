/*
 * Wraps an ISDKModule and forwards every interface call to it, including ref parameters and return
 * values, without adding behavior. The class is marked COM-visible and serializable, but the
 * wrapped module is left out of serialization.
 */
using System;
using SDKTYPELIBLib;
using System.Runtime.InteropServices;

using CoDIA.Infrastructure.DesignByContract;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	[ComVisible(true)]
	[Serializable]
  public sealed class SdkModulePureWrapper : ISDKModule
  {
    #region Private data

    /// <summary>
    /// Because this is NonSerialized, a deserialized copy holds null here, and any forwarded call
    /// on that copy throws a NullReferenceException.
    /// </summary>
    [NonSerialized]
    private readonly ISDKModule _SdkModule;

    #endregion


    public SdkModulePureWrapper(ISDKModule sdkModule)
    {
      // Rejects a null module at construction, so a missing module fails here and not on some
      // later forwarded call.
      DbC.RequireParameterNotNull(this, sdkModule);

      _SdkModule = sdkModule;
    }


    #region ISDKModule Members

    public void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
    {
      _SdkModule.OnConnectionStatusChange(BusID, iStatus);
    }

    public void UnlockGUI()
    {
      _SdkModule.UnlockGUI();
    }

    public enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
    {
      return _SdkModule.QueryDestroyModule(moduleID);
    }

    public void Disconnect()
    {
      _SdkModule.Disconnect();
    }

    public void SetPersistentData(object varData)
    {
      _SdkModule.SetPersistentData(varData);
    }

    public enumSDKQueryDisconnectResult QueryDisconnect()
    {
      return _SdkModule.QueryDisconnect();
    }

    public bool OnIdle(int lCount)
    {
      return _SdkModule.OnIdle(lCount);
    }

    /// <summary>
    /// PrintData is passed by reference, so any value the wrapped module writes back reaches the
    /// caller; the same holds for xmlDocument in OnFdtPrint.
    /// </summary>
    public bool OnPrint(ref object PrintData, int lType)
    {
      return _SdkModule.OnPrint(ref PrintData, lType);
    }

    public object GetModuleKey()
    {
      return _SdkModule.GetModuleKey();
    }

    public void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
    {
      _SdkModule.Initialize(moduleID, lFunctionId, bstrInitialization, pSDKManager);
    }

    public object GetPersistentData()
    {
      return _SdkModule.GetPersistentData();
    }

    public void OnLanguageIDChange(string bstrNewLanguageID)
    {
      _SdkModule.OnLanguageIDChange(bstrNewLanguageID);
    }

    public bool OnFdtPrint(ref string xmlDocument)
    {
      return _SdkModule.OnFdtPrint(ref xmlDocument);
    }

    public void LockGUI()
    {
      _SdkModule.LockGUI();
    }
    #endregion
  }
}
