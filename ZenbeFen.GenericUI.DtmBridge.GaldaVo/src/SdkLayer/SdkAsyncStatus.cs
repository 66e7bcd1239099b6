/*
 * Holds the state of an asynchronous SDK operation: status, error text, result, and two opaque
 * data slots for owner and worker. Reads and writes of Status are serialized on a private lock.
 * Each status write raises StatusChanged, routed through a synchronize-invoke provider when one
 * has been assigned, so that listeners can run on that provider's thread.
 */
using System;
using System.ComponentModel;

using SDKTYPELIBLib;

using ZenbeFen.GenericUI.Core;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	public sealed class SdkAsyncStatus : ISDKAsyncStatus
	{
		/// <summary>
		/// A new instance reports Success until a status is written.
		/// </summary>
		private const enumSDKAsyncStatus _DefaultAsyncStatus = enumSDKAsyncStatus.Success;


		#region Private data

		private object                    _OwnerData;
		private enumSDKAsyncStatus        _Status;
		private string                    _ErrorInformation;
		private object                    _WorkerData;
		private object                    _Result;
		private ISynchronizeInvoke        _SynchronizeInvokeProvider;

		private readonly object           _StatusSyncObject;

		#endregion


		public SdkAsyncStatus()
		{
			this._OwnerData = null;
			this._Status = _DefaultAsyncStatus;
			this._ErrorInformation = null;
			this._WorkerData = null;
			this._Result = null;

			this._StatusSyncObject = new object();
		}


		#region ISDKAsyncStatus Members

		public object OwnerData
		{
			get { return this._OwnerData; }
			set { this._OwnerData = value; }
		}

		public enumSDKAsyncStatus Status
		{
			get
			{
				lock (this._StatusSyncObject)
				{
					return this._Status;
				}
			}
			set
			{
				lock (this._StatusSyncObject)
				{
					this._Status = value;
					// The event is raised, or handed to the provider, while the lock is still
					// held; a handler on the same thread can still read Status because the lock is
					// re-entrant.
					this.OnStatusChanged();
				}
			}
		}

		public string ErrorInformation
		{
			get { return this._ErrorInformation; }
			set { this._ErrorInformation = value; }
		}

		public object WorkerData
		{
			get { return this._WorkerData; }
			set { this._WorkerData = value; }
		}

		public object Result
		{
			get { return this._Result; }
			set { this._Result = value; }
		}


		public void AssignSynchronizeInvokeProvider(ISynchronizeInvoke synchronizeInvokeProvider)
		{
			lock (this._StatusSyncObject)
			{
				this._SynchronizeInvokeProvider = synchronizeInvokeProvider;
			}
		}

		public event EventHandler StatusChanged;

		private void OnStatusChanged()
		{
			// 'StatusChanged' is usually used to update the UI related controls which is a event consumer.
			// So be sure to call 'StatusChanged' in the GUI thread context.

			try
			{
				// The helper receives this same method as the delegate, so when it reports that it
				// used the provider, raising the event is left to that later call and is not done
				// here.
				bool usedSynchronizeInvoke = GuiHelper.SafeBeginInvoke(this._SynchronizeInvokeProvider, new GuiMethodInvoker(this.OnStatusChanged), null);

				if(usedSynchronizeInvoke == false)
				{
					if(this.StatusChanged != null)
						this.StatusChanged(this, EventArgs.Empty);
				}
			}
			catch(Exception ex)
			{
				// A recursive call could go really wrong. Bail out.
				ErrorHelper.UnrecoverableError(this, ex);
			}
		}

		#endregion
	}
}
