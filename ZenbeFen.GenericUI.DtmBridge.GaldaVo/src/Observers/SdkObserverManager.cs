using System;
using System.ComponentModel;
using System.Linq;

using SDKTYPELIBLib;

using ZenbeFen.GenericUI.Data.DtmDataTypes;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.EddObservers;
using ZenbeFen.GenericUI.Observers;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	/// <summary>
	/// Makes the observers the GUI asks for: the DTM's state on the bridge, and the menu items,
	/// values, enumerations, labels, help, styles, axis ranges and waveforms of entities, over the
	/// SDK manager's observers for the access type of the root menu. The user role is the one the
	/// frame gave the SDK manager; touch mode is on while the DTM's variable for it is not 0.
	/// </summary>
	public class SdkObserverManager : ObserverManagerBase, IObserverManager
	{
		#region Private Fields
		private const string _TouchModeVariable = "__DDC_TouchModeEnabled";

		private readonly SdkDtmBridge _DtmBridge;
		private readonly ISDKManager _SdkManager;
		private readonly ISynchronizeInvoke _SynchronizeInvokeProvider;
		#endregion Private Fields

		#region Constructors
		public SdkObserverManager(SdkDtmBridge dtmBridge, ISDKManager sdkManager, ISynchronizeInvoke synchronizeInvokeProvider)
		{
			_DtmBridge = dtmBridge;
			_SdkManager = sdkManager;
			_SynchronizeInvokeProvider = synchronizeInvokeProvider;
		}
		#endregion Constructors

		#region Public Members
		public ISynchronizeInvoke SynchronizeInvokeProvider
		{
			get { return _SynchronizeInvokeProvider; }
		}

		/// <summary>
		/// The observer of the type asked for, or null for a type it does not make.
		/// </summary>
		public object GetObserver(Type observerType, object context)
		{
			if (observerType == typeof(IDtmConnectionStateObserver))
				return new DtmStateObserver(this, () => _DtmBridge.SdkConnectionState == enumSDKConnectionState.SDKOnline ? DtmConnectionState.Connected : DtmConnectionState.Disconnected);
			if (observerType == typeof(IDtmDataSourceInfoObserver))
				return new DtmStateObserver(this, () => new DtmDataSourceInfo(DtmDataSourceType.Online, AccessType == EddAccessType.eatOFFLINE ? DtmDataSourceState.FileDataSource :
					_DtmBridge.SdkConnectionState == enumSDKConnectionState.SDKOnline ? DtmDataSourceState.Connected : DtmDataSourceState.Disconnected));
			if (observerType == typeof(IDtmUserInfoObserver))
				return new DtmStateObserver(this, () => new DtmUserInfo((SdkUserRole)_SdkManager.UserRole == SdkUserRole.Observer ? DtmUserRole.Observer : DtmUserRole.Default));
			if (observerType == typeof(IDtmTouchModeObserver))
				return new ConvertingObserver(this, enumSDKStdAttributeObserver.NTV_VALUE_IND, GetSdkAttributeObserver(GetSdkObjectObserver(_TouchModeVariable, EddAccessType.eatOFFLINE), enumSDKStdAttributeObserver.NTV_VALUE_IND), false,
					value => Convert.ToDouble(value) != 0);

			string entityName = ((IEddEntity)context).EntityName;
			if (observerType == typeof(IEddMenuItemsObserver))
				return new SdkMenuItemsObserver(this, AccessType, Attribute(entityName, enumSDKStdAttributeObserver.NTV_DD_MENU_ITEMS_IND), new IEddMenuItem[0], _SynchronizeInvokeProvider, _DtmBridge);
			if (observerType == typeof(IEddValueObserver))
				return new SdkObserver(this, enumSDKStdAttributeObserver.NTV_VALUE_IND, Attribute(entityName, enumSDKStdAttributeObserver.NTV_VALUE_IND), null, _SynchronizeInvokeProvider);
			if (observerType == typeof(IEddNumericValueObserver))
				return NumericValueObserver(entityName, enumSDKStdAttributeObserver.NTV_VALUE_IND);
			if (observerType == typeof(IEddEnumItemsObserver))
				return new ConvertingObserver(this, enumSDKStdAttributeObserver.StdElementList, Attribute(entityName, enumSDKStdAttributeObserver.StdElementList), new IEddEnumItem[0], EnumItems);
			if (observerType == typeof(IEddLabelObserver) || observerType == typeof(IEddHelpObserver) || observerType == typeof(IEddStyleObserver))
			{
				enumSDKStdAttributeObserver attribute = observerType == typeof(IEddLabelObserver) ? enumSDKStdAttributeObserver.LABEL_IND :
					observerType == typeof(IEddHelpObserver) ? enumSDKStdAttributeObserver.HELP_IND : enumSDKStdAttributeObserver.STYLE_IND;
				return new EddLabelObserver(new SdkObserver(this, attribute, Attribute(entityName, attribute), string.Empty, _SynchronizeInvokeProvider));
			}
			if (observerType == typeof(IEddAxisRangeObserver))
				return new SdkAxisMinMaxObserver(this, NumericValueObserver(entityName, enumSDKStdAttributeObserver.MIN_VALUE_IND), NumericValueObserver(entityName, enumSDKStdAttributeObserver.MAX_VALUE_IND));
			if (observerType == typeof(IEddWaveFormTypeObserver))
				return new SdkWaveFormTypeObserver(this, Attribute(entityName, enumSDKStdAttributeObserver.vsoSTDVarWaveLineType), EddWaveFormType.vwsUnknown, _SynchronizeInvokeProvider);
			if (observerType == typeof(IEddWaveFormDataObserver))
				return new SdkWaveFormDataObserver(this, Attribute(entityName, enumSDKStdAttributeObserver.vsoSTDVarWaveLineDataObserver), null, _SynchronizeInvokeProvider, _DtmBridge);
			if (observerType == typeof(IEddWaveFormKeyPointsObserver))
				return new SdkWaveFormKeyPointsObserver(this, Attribute(entityName, enumSDKStdAttributeObserver.vsoSTDVarWaveLineKeyPointObserver), null, _SynchronizeInvokeProvider, _DtmBridge);
			return null;
		}

		/// <summary>
		/// The SDK's observer of the named object, or null when the SDK has no such object.
		/// </summary>
		public SdkObjectObserver GetSdkObjectObserver(string entityName, EddAccessType accessType)
		{
			ISDKDDObjectID objectId = _SdkManager.GetObjectID(SdkAccessType(accessType), entityName);
			return objectId == null ? null : new SdkObjectObserver(_SdkManager.GetObjectObserver(objectId), entityName, accessType);
		}

		public ISDKObserver GetSdkAttributeObserver(SdkObjectObserver objectObserver, enumSDKStdAttributeObserver attribute)
		{
			return objectObserver == null ? null : objectObserver.GetStdAttributeObserver(attribute);
		}

		/// <summary>
		/// Ends every observer at once, without notifications, as the bridge is disposing.
		/// </summary>
		public void KillAllObservers()
		{
			foreach (IKillable observer in Observers.OfType<IKillable>().ToList())
			{
				observer.Kill();
			}
		}

		/// <summary>
		/// The SDK access type that reaches the data of an EDD access type.
		/// </summary>
		internal static enumSDKAccessType SdkAccessType(EddAccessType accessType)
		{
			return accessType == EddAccessType.eatOFFLINE ? enumSDKAccessType.SDKAccessTypeOffline : enumSDKAccessType.SDKAccessTypeOnline;
		}
		#endregion Public Members

		#region Private Members
		private EddAccessType AccessType
		{
			get { return _DtmBridge.GuiConfiguration.DtmSettings.RootMenuAccess; }
		}

		private ISDKObserver Attribute(string entityName, enumSDKStdAttributeObserver attribute)
		{
			return GetSdkAttributeObserver(GetSdkObjectObserver(entityName, AccessType), attribute);
		}

		private SdkNumericValueObserver NumericValueObserver(string entityName, enumSDKStdAttributeObserver attribute)
		{
			return new SdkNumericValueObserver(this, AccessType, attribute, Attribute(entityName, attribute), null, _SynchronizeInvokeProvider);
		}

		/// <summary>
		/// The rows of value, label and help of an enumeration list as its items.
		/// </summary>
		private static object EnumItems(object nativeValue)
		{
			object[,] rows = (object[,])nativeValue;
			return Enumerable.Range(0, rows.GetLength(0)).Select(i => (IEddEnumItem)new EddEnumItem(rows[i, 0], (string)rows[i, 1], (string)rows[i, 2])).ToArray();
		}

		/// <summary>
		/// Observes an SDK attribute whose native value the given function turns into the value;
		/// no native value leaves the value as it is.
		/// </summary>
		private sealed class ConvertingObserver : SdkObserver, IDtmTouchModeObserver
		{
			public ConvertingObserver(SdkObserverManager manager, enumSDKStdAttributeObserver attribute, ISDKObserver sdkObserver, object initialValue, Func<object, object> convert)
				: base(manager, attribute, sdkObserver, initialValue, manager._SynchronizeInvokeProvider)
			{
				AssignParseNativeValueMethod(arguments =>
				{
					if (arguments.NativeValue != null)
						arguments.Value = convert(arguments.NativeValue);
				});
			}

			bool IDtmTouchModeObserver.Value { get { return (bool)Value; } }
		}

		/// <summary>
		/// One of the DTM's state observers: its value is read from the bridge when enabled and at
		/// each change of the SDK connection state.
		/// </summary>
		private sealed class DtmStateObserver : ObserverBase, IDtmConnectionStateObserver, IDtmDataSourceInfoObserver, IDtmUserInfoObserver
		{
			private readonly SdkDtmBridge _DtmBridge;
			private readonly Func<object> _State;

			public DtmStateObserver(SdkObserverManager manager, Func<object> state)
				: base(manager, state())
			{
				_DtmBridge = manager._DtmBridge;
				_State = state;
				_DtmBridge.SdkConnectionStateChanged += OnSdkConnectionStateChanged;
			}

			DtmConnectionState IDtmConnectionStateObserver.Value { get { return (DtmConnectionState)Value; } }
			DtmDataSourceInfo IDtmDataSourceInfoObserver.Value { get { return (DtmDataSourceInfo)Value; } }
			DtmUserInfo IDtmUserInfoObserver.Value { get { return (DtmUserInfo)Value; } }

			protected override void OnEnabledChanged()
			{
				if (Enabled)
				{
					SetValueInternal(_State());
				}
			}

			protected override void Dispose(bool disposing)
			{
				_DtmBridge.SdkConnectionStateChanged -= OnSdkConnectionStateChanged;
				base.Dispose(disposing);
			}

			private void OnSdkConnectionStateChanged(object sender, EventArgs e)
			{
				SetValueInternal(_State());
			}
		}
		#endregion Private Members
	}
}
