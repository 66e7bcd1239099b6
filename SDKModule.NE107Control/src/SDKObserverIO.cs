/*
 * Subscribes to a standard attribute of a named SDK object and passes each value change on to
 * listeners. InitializeObserver must run first. It looks up the object by access type and name,
 * gets the attribute observer, attaches this instance under the given id and enables it. The SDK
 * then calls Update, which stores the value and raises OnObserverUpdate under a lock. Dispose
 * disables and detaches the subscription and drops the references.
 */
using System;
using SDKTYPELIBLib;

namespace SDKModule.NE107Control
{
	public class SDKObserverIO : ISDKObserverCallback
	{
		// IO Observer

		int _ObserverId;
		string _ObserverName;								// TLO object name 
		enumSDKStdAttributeObserver _ObserverType;			// or std attribute obserever
		enumSDKAccessType _ObserverAccess;					// read or write access
		ISDKManager _SdkManager;							// observers may have to much time - call from main 
		string _ModuleId;

		// to watch last received value
		private object _CurrentValue;
		/// <summary>
		/// Serializes Update calls so that storing the value and notifying listeners happen as one
		/// step.
		/// </summary>
		private object _LockObject;
		private ISDKObserver _ValValueObserver;		// remember valid value observer 
		private int _HValueObserver;				// valid value observer handle 

		internal delegate void ObserverUpdateHandle(object varNewValue);

		/// <summary>
		/// Raised synchronously from Update while the lock is held, on whatever thread the SDK
		/// calls back on.
		/// </summary>
		internal event ObserverUpdateHandle OnObserverUpdate;

		#region Construction
		public SDKObserverIO(ISDKManager sdkmanager, string moduleId, int id, string name, enumSDKStdAttributeObserver type, enumSDKAccessType accessType)
		{
			_ModuleId		= moduleId;
			_SdkManager		= sdkmanager;
			_ObserverId		= id;
			_ObserverName	= name;
			_ObserverType	= type;
			_LockObject		= new object();
			_CurrentValue	= null;
			_ObserverAccess = accessType;
			_ValValueObserver = null;
			_HValueObserver = 0;
		}
		#endregion

		public void InitializeObserver()
		{
			// Stays null on success. Any failed lookup step or any exception sets the same
			// message, which is reported once at the end through the manager's user-interaction
			// interface.
			string initializeErrorMsg = null;
			try
			{
				ISDKDDObjectID ObjectID = _SdkManager.GetObjectID(_ObserverAccess, _ObserverName);
				if (ObjectID != null)
				{
					ISDKObjectObserver ObjectObserver = _SdkManager.GetObjectObserver(ObjectID);
					if (ObjectObserver != null)
					{
						_ValValueObserver = ObjectObserver.GetStdAttributeObserver(_ObserverType);
						if (_ValValueObserver != null)
						{
							// observer to attach to 
							_HValueObserver = _ValValueObserver.Attach(_ObserverId, this);
							_ValValueObserver.Enable(_HValueObserver);
						}
						else
						{
							initializeErrorMsg = string.Format("Initialization of observer for attribute {0} of object {1} failed.", _ObserverType, _ObserverName);
						}
					}
					else
					{
						initializeErrorMsg = string.Format("Initialization of observer for attribute {0} of object {1} failed.", _ObserverType, _ObserverName);
					}
				}
				else
				{
					initializeErrorMsg = string.Format("Initialization of observer for attribute {0} of object {1} failed.", _ObserverType, _ObserverName);
				}
			}
			catch (Exception)
			{
				initializeErrorMsg = string.Format("Initialization of observer for attribute {0} of object {1} failed.", _ObserverType, _ObserverName);
			}

			if (initializeErrorMsg != null)
			{
				((ISDKUserInteraction)_SdkManager).ErrorMessage(_ModuleId, initializeErrorMsg);
			}
		}

		public void Dispose()
		{
			// A handle of 0 means Attach never ran, so there is nothing to disable or detach.
			if (_ValValueObserver != null && _HValueObserver > 0)
			{
				_ValValueObserver.Disable(_HValueObserver);
				_ValValueObserver.Detach(_HValueObserver);
			}
			_SdkManager = null;
			_LockObject = null;
			_CurrentValue = null;
			_ValValueObserver = null;
		}

		public void Update(int hObserver, object varNewValue)
		{
			// Filters on the id passed to Attach, not on the handle that Attach returned.
			if (hObserver == _ObserverId)
			{
				lock (_LockObject)
				{
					_CurrentValue = varNewValue;
					if (OnObserverUpdate != null)
					{
						OnObserverUpdate(varNewValue);
					}
				}
			}
		}
	}
}
