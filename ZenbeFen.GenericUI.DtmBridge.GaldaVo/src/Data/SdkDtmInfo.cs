using System;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.Observers;
using ZenbeFen.GenericUI.Data;
using ZenbeFen.GenericUI.Data.DtmDataTypes;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Presentation;
using ZenbeFen.GenericUI.Presentation.Controls;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Data
{

	/// <summary>
	/// Provides information about a DTM.
	/// </summary>
	public class SdkDtmInfo : DtmInfo, IDisposable
	{
		/// <summary>
		/// Indexes of status parts reported by the SDK; index 4 has no entry here.
		/// </summary>
		struct GuiStatusPart
		{
			public static readonly int ConnectionState = 0;
			public static readonly int CommunicationInProgress = 1;
			public static readonly int DataSource = 2;
			public static readonly int DataSourceModified = 3;
			public static readonly int DirectMode = 5;
		};

		#region Private fields 

		/// <summary>
		/// Flag that indicates whether the instance is disposed.
		/// </summary>
		private bool _IsDisposed;

		/// <summary>
		/// The DTM bridge.
		/// </summary>
		private readonly SdkDtmBridge _DtmBridge;

		/// <summary>
		/// The progress bar settings.
		/// </summary>
		private GuiBarProgressItemSettings _ProgressBarSettings;

		/// <summary>
		/// The DTM connection state observer.
		/// </summary>
		private IDtmConnectionStateObserver _ConnectionStateObserver;

		/// <summary>
		/// The DTM data source information observer.
		/// </summary>
		private IDtmDataSourceInfoObserver _DataSourceInfoObserver;

		/// <summary>
		/// The DTM user information observer.
		/// </summary>
		private IDtmUserInfoObserver _UserInfoObserver;

		/// <summary>
		/// The DTM touch mode observer.
		/// </summary>
		private IDtmTouchModeObserver _TouchModeObserver;

		#endregion

		#region Public constructors 

		/// <summary>
		/// Initializes a new instance of the SdkDtmInfo class.
		/// </summary>
		/// <param name="dtmBridge">The DTM bridge.</param>
		public SdkDtmInfo(SdkDtmBridge dtmBridge)
		{
			DbC.RequireParameterNotNull(this, dtmBridge);

			// store parameters
			this._DtmBridge = dtmBridge;

			// initialize default values
			_IsDisposed = false;
			// Progress starts at 0 within the range 0..100 with empty texts.
			_ProgressBarSettings =
				new GuiBarProgressItemSettings(String.Empty, String.Empty, null, 0, 100, 0, true, true, false);
			_ConnectionStateObserver = null;
			_DataSourceInfoObserver = null;
			_UserInfoObserver = null;

			// Initialize Dtm Info instance
			Initialize();
		}

		#endregion

		#region Protected destructors 

		/// <summary>
		/// Finalizes an instance of the SdkDtmInfo class.
		/// </summary>
		~SdkDtmInfo()
		{
			// log the unexpected GC finalizer warning
			GuiHelper.LogUnexpectedFinalizerWarning(this);
			// invoke parameterized Dispose( Boolean ) cleanup method
			Dispose(false);
		}

		#endregion

		#region IDisposable implementation 

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing,
		/// or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// don't let dispose to be called more than once
			if (!_IsDisposed)
			{
				// invoke parameterized Dispose( Boolean ) cleanup method
				Dispose(true);
				// Finalization is only suppressed after a successful explicit dispose, so the
				// finalizer warning marks an undisposed instance.
				System.GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Disposes this instance of a SdkDtmInfo.
		/// </summary>
		/// <param name="disposing"> Indicates whether or not the managed ressources should be disposed.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Observers are only disposed when disposing explicitly; the finalizer path just sets
			// the disposed flag.
			if (disposing)
			{
				// Dispose the managed resources.
				if (_ConnectionStateObserver is IDisposable)
				{
					((IDisposable)_ConnectionStateObserver).Dispose();
				}
				if (_DataSourceInfoObserver is IDisposable)
				{
					((IDisposable)_DataSourceInfoObserver).Dispose();
				}
				if (_UserInfoObserver is IDisposable)
				{
					((IDisposable)_UserInfoObserver).Dispose();
				}
				if (_TouchModeObserver is IDisposable)
				{
					((IDisposable)_TouchModeObserver).Dispose();
				}
				// Fields are cleared even for observers that are not disposable, so handlers stop
				// using them.
				_ConnectionStateObserver = null;
				_DataSourceInfoObserver = null;
				_UserInfoObserver = null;
				_TouchModeObserver = null;
			}

			// Set this flag to true, to indicate that the object is disposed
			_IsDisposed = true;
		}

		#endregion

		#region Public methods 

		/// <summary>
		/// Updates the DTM status information.
		/// </summary>
		/// <param name="part">The part.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="text">The text.</param>
		public void UpdateDtmStatusInfo(int part, int icon, string text)
		{
			// CommProgress notification
			if (part == GuiStatusPart.CommunicationInProgress)
			{
				// Only communication-progress updates are acted on; icon and text and all other
				// parts are ignored.
				OnCommunicationProgress();
			}
		}

		#endregion

		#region Public properties 

		/// <summary>
		/// Gets the language identifier. This value is used as a parameter in the SDK underlying functions.
		/// </summary>
		public override string GetLanguageId
		{
			get
			{
				return DtmBridge.SdkLanguageIdentifier;
			}
		}

		#endregion

		#region Private properties 

		/// <summary>
		/// Gets the SDK DTM bridge.
		/// </summary>
		/// <value>The SDK DTM bridge.</value>
		protected SdkDtmBridge DtmBridge
		{
			get
			{
				return _DtmBridge;
			}
		}



		#endregion

		#region Overriden properties from IDtmInfo interface

		/// <summary>
		/// Gets the active progress bar settings.
		/// </summary>
		/// <value>The active progress bar settings.</value>
		public override GuiBarProgressItemSettings ProgressBarSettings
		{
			get
			{
				return _ProgressBarSettings;
			}
		}

		#endregion

		#region Private methods 

		/// <summary>
		/// Initializes the SDK Dtm provider.
		/// </summary>
		protected virtual void Initialize()
		{
			// this flag indicates whether the user default value should be set
			bool setDefaultUser = false;
			// assume no connection
			DtmDataSourceType dataSourceType = DtmBridge.GuiConfiguration.DtmSettings.RootMenuAccess == EddAccessType.None ?
				DtmDataSourceType.Demo : DtmDataSourceType.Online;
			// The initial source is disconnected; Demo when root menu access is None, otherwise
			// Online, until the data source observer reports.
			base.SetDataSource(new DtmDataSourceInfo(dataSourceType, DtmDataSourceState.Disconnected));

			// ************************************************************
			// Wire the DTM observers

			// DTM Connect state
			this._ConnectionStateObserver = (DtmBridge.ObserverManager.GetObserver(typeof(IDtmConnectionStateObserver), DtmBridge)
				as IDtmConnectionStateObserver);
			// A missing connection observer is only logged; unlike the others it does not force
			// the default user.
			if (this._ConnectionStateObserver == null)
			{
				Log.Error(this, "Failed to obtain the IDtmConnectionStateObserver instance.");
			}
			else
			{
				this._ConnectionStateObserver.ValueChanged += new EventHandler(OnConnectionStateObserverValueChanged);
				// Handlers are attached before enabling, so the first value reported on enable is
				// not missed.
				this._ConnectionStateObserver.Enabled = true;
			}
			// DTM data source
			this._DataSourceInfoObserver = (DtmBridge.ObserverManager.GetObserver(typeof(IDtmDataSourceInfoObserver), DtmBridge)
				as IDtmDataSourceInfoObserver);
			if (this._DataSourceInfoObserver == null)
			{
				setDefaultUser = true;
				Log.Error(this, "Failed to obtain the IDtmDataSourceInfoObserver instance.");
			}
			else
			{
				this._DataSourceInfoObserver.ValueChanged +=
					new EventHandler(OnDataSourceInfoObserverValueChanged);
				this._DataSourceInfoObserver.Enabled = true;
			}
			// DTM user info
			this._UserInfoObserver = (DtmBridge.ObserverManager.GetObserver(typeof(IDtmUserInfoObserver), DtmBridge)
				as IDtmUserInfoObserver);
			if (this._UserInfoObserver == null)
			{
				setDefaultUser = true;
				Log.Error(this, "Failed to obtain the IDtmUserInfoObserver instance.");
			}
			else
			{
				this._UserInfoObserver.ValueChanged += new EventHandler(OnUserInfoObserverValueChanged);
				this._UserInfoObserver.Enabled = true;
			}
			this._TouchModeObserver = (DtmBridge.ObserverManager.GetObserver(typeof(IDtmTouchModeObserver), DtmBridge)
				as IDtmTouchModeObserver);
			if (this._TouchModeObserver == null)
			{
				setDefaultUser = true;
				Log.Error(this, "Failed to obtain the IDtmTouchModeObserver instance.");
			}
			else
			{
				this._TouchModeObserver.ValueChanged += new EventHandler(OnTouchModeObserverValueChanged);
				this._TouchModeObserver.Enabled = true;
			}

			// If any of the data source, user or touch mode observers is missing, the default user
			// role is set so the user info is never left unset.
			if (setDefaultUser)
			{
                base.SetUser(new DtmUserInfo(DtmUserRole.Default));
			}
			// ************************************************************
		}

		/// <summary>
		/// Called when the connection state value is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnConnectionStateObserverValueChanged(object sender, EventArgs e)
		{
            // Runs only if the observer was obtained, since the handler is attached only then.
            base.SetConnectionState(this._ConnectionStateObserver.Value);
		}

		/// <summary>
		/// Called when the data source value is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnDataSourceInfoObserverValueChanged(object sender, EventArgs e)
		{
            base.SetDataSource(this._DataSourceInfoObserver.Value);
		}

		/// <summary>
		/// Called when the user info value is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnUserInfoObserverValueChanged(object sender, EventArgs e)
		{
            base.SetUser(this._UserInfoObserver.Value);
		}

		/// <summary>
		/// Called when the touch mode value is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnTouchModeObserverValueChanged(object sender, EventArgs e)
		{
            base.SetTouchMode(this._TouchModeObserver.Value);
		}

		#endregion

	} // class SdkDtmInfo

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Data
