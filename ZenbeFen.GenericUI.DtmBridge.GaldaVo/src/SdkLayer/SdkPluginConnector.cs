/*
 * Connects one SDK plugin module to the DTM bridge for the plugin's lifetime. Initialize
 * subscribes to bridge events, pushes the current state to the plugin, registers it as a message
 * receiver and sends a hosting notification. Release undoes these steps and disconnects the
 * plugin. Between the two calls, the handlers keep the plugin's connection state, language and GUI
 * lock in step with the bridge.
 */
using System;

using CoDIA.Infrastructure.DesignByContract;

using SDKTYPELIBLib;
using SDKTYPELIBLib.Extension.InterModuleCommunication.CommonMessages;

using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.Core;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	public class SdkPluginConnector : IDtmPluginConnector
	{
		private SdkDtmBridge _DtmBridge;
		private ISDKModule _Plugin;
		private string _PluginName;
		private bool _PluginLocked;


		public SdkPluginConnector(SdkDtmBridge dtmBridge)
		{
			DbC.RequireParameterNotNull(this, dtmBridge);

			_DtmBridge = dtmBridge;
			_Plugin = null;
			_PluginName = null;
			_PluginLocked = false;
		}


		public SdkDtmBridge DtmBridge
		{
			get { return _DtmBridge; }
		}

		public ISDKModule Plugin
		{
			get { return _Plugin; }
		}


		#region IDtmPluginConnector Members

		public void Initialize(string pluginName, object plugin, string initString)
		{
			DbC.Require(this, pluginName != null && pluginName != string.Empty, "The 'pluginName' is an empty string.");
			DbC.Require(this, plugin is ISDKModule, "The 'plugin' doesn't implements the ISDKModule interface.");
			// Only one plugin per connector. Release clears the bridge, which the next check
			// requires, so a released connector cannot be initialized again.
			DbC.Require(this, this.Plugin == null, "The Plugin is already initialized.");
			DbC.RequireMemberNotNull(this, this.DtmBridge);

			_Plugin = (ISDKModule)plugin;
			_PluginName = pluginName;

			DtmBridge.SdkConnectionStateChanged += new EventHandler(OnSdkConnectionStateChanged);
			DtmBridge.SdkLanguageIdentifierChanged += new EventHandler(OnSdkLanguageIdentifierChanged);
			DtmBridge.DtmUserInterface.GuiLockLevelChanged += new EventHandler(OnGuiLockLevelChanged);
			DtmBridge.DtmInfo.DataSourceChanged += new EventHandler(OnGuiLockLevelChanged);

			// Connection state and language are pushed before Plugin.Initialize, so the plugin
			// already holds them when it initializes.
			Plugin.OnConnectionStatusChange(DtmBridge.BusId, DtmBridge.SdkConnectionState);
			Plugin.OnLanguageIDChange(DtmBridge.SdkLanguageIdentifier);
			Plugin.Initialize(_PluginName, 0, initString, DtmBridge.SdkManager);

            DtmBridge.SdkInteractionController.RegisterReceiver(_PluginName, _Plugin);

			// Evaluates the lock state once, so a plugin hosted while the DTM is already locked
			// starts out locked.
			OnGuiLockLevelChanged(DtmBridge.DtmUserInterface, EventArgs.Empty);

			// Send notification after first UI refresh.
			DtmBridge.SdkInteractionController.SendMessage(_PluginName, new HostingGuiNotification(DtmBridge.SdkModuleID));
		}


		public void Release()
		{
			if(Plugin != null)
			{
				if(_DtmBridge != null)
				{
					DtmBridge.SdkInteractionController.UnregisterReceiver(_PluginName, _Plugin);
					
					// A new delegate over the same method and target compares equal, so these
					// lines remove the handlers added in Initialize.
					DtmBridge.SdkConnectionStateChanged -= new EventHandler(OnSdkConnectionStateChanged);
					DtmBridge.SdkLanguageIdentifierChanged -= new EventHandler(OnSdkLanguageIdentifierChanged);
					DtmBridge.DtmUserInterface.GuiLockLevelChanged -= new EventHandler(OnGuiLockLevelChanged);
					DtmBridge.DtmInfo.DataSourceChanged -= new EventHandler(OnGuiLockLevelChanged);
				}

				// The plugin is queried before Disconnect is called, and its reference is then
				// dropped, so a second Release only clears the bridge.
				Plugin.QueryDisconnect();
				Plugin.Disconnect();
				_Plugin = null;
			}

			_DtmBridge = null;
		}
		#endregion


		private void OnSdkConnectionStateChanged(object sender, EventArgs e)
		{
			if(Plugin != null && DtmBridge != null && !DtmBridge.IsDisposed)
			{
				Plugin.OnConnectionStatusChange(DtmBridge.BusId, DtmBridge.SdkConnectionState);
			}
		}

		private void OnSdkLanguageIdentifierChanged(object sender, EventArgs e)
		{
			if(Plugin != null && DtmBridge != null && !DtmBridge.IsDisposed)
			{
				Plugin.OnLanguageIDChange(DtmBridge.SdkLanguageIdentifier);
			}
		}

		private void OnGuiLockLevelChanged(object sender, EventArgs e)
		{
			// Does nothing once the bridge or its user interface is disposed or being disposed.
			if(Plugin != null && DtmBridge != null && !DtmBridge.IsDisposed && !DtmBridge.Disposing && DtmBridge.DtmUserInterface != null && !DtmBridge.DtmUserInterface.IsDisposed)
			{
				// The plugin counts as locked when the GUI lock level is above Unlocked, when the
				// data source is a file, or when the user role is Observer.
				bool isDtmOrApplicationLocked = DtmBridge.DtmUserInterface.GuiLockLevel > (int)GuiLockLevel.Unlocked;

				isDtmOrApplicationLocked = isDtmOrApplicationLocked || DtmBridge.DtmInfo.DataSource.DataSourceState == DtmDataSourceState.FileDataSource;
				isDtmOrApplicationLocked = isDtmOrApplicationLocked || DtmBridge.DtmInfo.User.UserRole == DtmUserRole.Observer;

				// _PluginLocked remembers the last state pushed and starts false, so LockGUI or
				// UnlockGUI is called only on a change. For example, a first evaluation with lock
				// level Unlocked, a non-file data source and a non-Observer user calls neither.
				if(_PluginLocked != isDtmOrApplicationLocked)
				{
					_PluginLocked = isDtmOrApplicationLocked;

					if(isDtmOrApplicationLocked)
						Plugin.LockGUI();
					else
						Plugin.UnlockGUI();
				}
			}
		}
	}
}
