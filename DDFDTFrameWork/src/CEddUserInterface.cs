/*
 * Exposes a COM-visible GenericUI user interface that is also an SDK module, forwarding each
 * ISDKModule call unchanged to a private bridge built over this same instance. The bridge subclass
 * adds only a constructor, so all module behaviour comes from SdkDtmBridge.
 */
using System.Runtime.InteropServices;
using SDKTYPELIBLib;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo;
using ZenbeFen.GenericUI.Presentation;

namespace DDFDTFrameWork
{
	/// <summary>
	/// The GUI module of the DTM's functions: the GenericUI user interface, joined to the DTM's SDK
	/// manager by a bridge of its own, which takes every ISDKModule call.
	/// </summary>
	[ProgId(CustomDefinitions.DTM_GUI_PROG_ID)]
	[ComVisible(true)]
	public class CEddUserInterface : DtmUserInterface, ISDKModule
	{
		/// <summary>
		/// Set once in the constructor and never replaced, so every interface member below goes to
		/// the same bridge and returns its result as is.
		/// </summary>
		private readonly ISDKModule _Bridge;

		public CEddUserInterface()
		{
			// Passing this instance lets the bridge reach the user interface it serves; creating
			// it here guarantees it exists before any ISDKModule call arrives.
			_Bridge = new CSdkDtmBridge(this);
		}

		#region ISDKModule Members
		public void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
		{
			_Bridge.Initialize(moduleID, lFunctionId, bstrInitialization, pSDKManager);
		}

		public void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
		{
			_Bridge.OnConnectionStatusChange(BusID, iStatus);
		}

		public bool OnIdle(int lCount)
		{
			return _Bridge.OnIdle(lCount);
		}

		public enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
		{
			return _Bridge.QueryDestroyModule(moduleID);
		}

		public enumSDKQueryDisconnectResult QueryDisconnect()
		{
			return _Bridge.QueryDisconnect();
		}

		public void Disconnect()
		{
			_Bridge.Disconnect();
		}

		public void LockGUI()
		{
			_Bridge.LockGUI();
		}

		public void UnlockGUI()
		{
			_Bridge.UnlockGUI();
		}

		public void OnLanguageIDChange(string bstrNewLanguageID)
		{
			_Bridge.OnLanguageIDChange(bstrNewLanguageID);
		}

		public bool OnFdtPrint(ref string xmlDocument)
		{
			// The document is passed by reference, so any change the bridge makes to the XML
			// reaches the caller.
			return _Bridge.OnFdtPrint(ref xmlDocument);
		}

		public bool OnPrint(ref object PrintData, int lType)
		{
			return _Bridge.OnPrint(ref PrintData, lType);
		}

		public object GetPersistentData()
		{
			return _Bridge.GetPersistentData();
		}

		public void SetPersistentData(object varData)
		{
			_Bridge.SetPersistentData(varData);
		}

		public object GetModuleKey()
		{
			return _Bridge.GetModuleKey();
		}
		#endregion

		/// <summary>
		/// The bridge between this user interface and the SDK manager.
		/// </summary>
		private sealed class CSdkDtmBridge : SdkDtmBridge
		{
			/// <summary>
			/// Only hands the user interface to the base constructor.
			/// </summary>
			public CSdkDtmBridge(IDtmUserInterface dtmUserInterface)
				: base(dtmUserInterface)
			{
			}
		}
	}
}
