using System;
using System.ComponentModel;

using SDKTYPELIBLib;

using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.EddObservers;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	/// <summary>
	/// Arguments of a parse method: the native value the SDK reported and the observer's current
	/// value, which the method replaces when the native value means another one.
	/// </summary>
	public class ParseNativeValueMethodArgs
	{
		public ParseNativeValueMethodArgs(object nativeValue, object value)
		{
			NativeValue = nativeValue;
			Value = value;
		}

		public object NativeValue { get; private set; }

		public object Value { get; set; }
	}

	/// <summary>
	/// Turns a native value into the observer's value.
	/// </summary>
	public delegate void ParseNativeValueMethod(ParseNativeValueMethodArgs arguments);

	/// <summary>
	/// Observes one attribute of an SDK object. The SDK observer is attached on the first enable;
	/// each native value it reports is turned into the GUI value by the assigned parse method, on
	/// the thread of the synchronize invoke provider, and ValueChanged is raised when the value
	/// changed. Without a parse method the native value is the value.
	/// </summary>
	public class SdkObserver : ObserverBase, IKillable, ISDKObserverCallback
	{
		#region Private Fields
		private readonly enumSDKStdAttributeObserver _Attribute;
		private readonly ISDKObserver _SdkObserver;
		private readonly ISynchronizeInvoke _SynchronizeInvokeProvider;
		private ParseNativeValueMethod _ParseNativeValueMethod;
		private int _Handle;
		private bool _Killed;
		private bool _Parsing;
		private bool _HasPendingValue;
		private object _PendingValue;
		#endregion Private Fields

		#region Constructors
		public SdkObserver(ObserverManagerBase manager, enumSDKStdAttributeObserver attribute, ISDKObserver sdkObserver, object initialValue, ISynchronizeInvoke synchronizeInvokeProvider)
			: base(manager, initialValue)
		{
			_Attribute = attribute;
			_SdkObserver = sdkObserver;
			_SynchronizeInvokeProvider = synchronizeInvokeProvider;
		}
		#endregion Constructors

		#region Public Methods
		/// <summary>
		/// Called by the SDK with a native value.
		/// </summary>
		public void Update(int hObserver, object varNewValue)
		{
			SetValueInternal(varNewValue);
		}

		/// <summary>
		/// Detaches from the SDK without raising anything; later native values are ignored.
		/// </summary>
		public virtual void Kill()
		{
			if (!_Killed && _SdkObserver != null && _Handle != 0)
			{
				_SdkObserver.Disable(_Handle);
				_SdkObserver.Detach(_Handle);
			}
			_Killed = true;
		}
		#endregion Public Methods

		#region Protected Methods
		protected void AssignParseNativeValueMethod(ParseNativeValueMethod method)
		{
			_ParseNativeValueMethod = method;
		}

		protected override void OnEnabledChanged()
		{
			if (_Killed || _SdkObserver == null)
			{
				return;
			}
			if (Enabled)
			{
				if (_Handle == 0)
				{
					_Handle = _SdkObserver.Attach((int)_Attribute, new SdkObserverCallbackPureWrapper(this));
				}
				_SdkObserver.Enable(_Handle);
			}
			else if (_Handle != 0)
			{
				_SdkObserver.Disable(_Handle);
			}
		}

		/// <summary>
		/// A value that arrives while a parse runs, as when the parse enables an observer of its
		/// own, is parsed after it.
		/// </summary>
		protected override void SetValueInternal(object value)
		{
			if (!GuiHelper.SafeBeginInvoke(_SynchronizeInvokeProvider, delegate { SetValueInternal(value); }, null))
			{
				if (_Killed || IsDisposed)
				{
					return;
				}
				if (_Parsing)
				{
					_PendingValue = value;
					_HasPendingValue = true;
					return;
				}
				_Parsing = true;
				try
				{
					ParseNativeValueMethodArgs arguments = new ParseNativeValueMethodArgs(value, Value);
					if (_ParseNativeValueMethod != null)
					{
						_ParseNativeValueMethod(arguments);
					}
					else
					{
						arguments.Value = value;
					}
					if (!Equals(arguments.Value, Value))
					{
						base.SetValueInternal(arguments.Value);
					}
				}
				finally
				{
					_Parsing = false;
				}
				if (_HasPendingValue)
				{
					_HasPendingValue = false;
					SetValueInternal(_PendingValue);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Kill();
			}
			base.Dispose(disposing);
		}
		#endregion Protected Methods
	}
}
