using System;
using System.ComponentModel;

using SDKTYPELIBLib;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Base of the EDD commands: Execute runs the command's ExecuteImpl; the command ends with
	/// Finished, either at once or when the SDK's async status it was handed reports the end.
	/// </summary>
	public abstract class SdkEddCommandBase : IGuiCommand
	{
		#region Private fields 

		private readonly SdkDtmBridgeBase _DtmBridge;
		private readonly IEddEntity _Context;

		#endregion

		#region Constructors 

		protected SdkEddCommandBase(SdkDtmBridgeBase dtmBridge, IEddEntity context)
		{
			DbC.RequireParameterNotNull(this, dtmBridge);
			DbC.RequireParameterNotNull(this, context);

			_DtmBridge = dtmBridge;
			_Context = context;
		}

		#endregion

		#region IGuiCommand implementation 

		public IEddEntity Context
		{
			get { return _Context; }
		}

		public event EventHandler<GuiCommandFinishedEventArgs> Finished;

		/// <summary>
		/// Runs the command; a command that cannot be performed finishes with its error.
		/// </summary>
		public void Execute()
		{
			try
			{
				ExecuteImpl();
			}
			catch (GuiCommandException ex)
			{
				Finish(new GuiCommandFinishedEventArgs(ex));
			}
		}

		#endregion

		#region IDisposable implementation 

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		#endregion

		#region Protected members 

		protected SdkDtmBridgeBase DtmBridge
		{
			get { return _DtmBridge; }
		}

		/// <summary>
		/// The SDK manager's processing of menus, methods and variables.
		/// </summary>
		protected ISDKDDProcessing SdkDDProcessing
		{
			get { return (ISDKDDProcessing)DtmBridge.SdkManager; }
		}

		protected abstract void ExecuteImpl();

		protected void Finish(GuiCommandFinishedEventArgs e)
		{
			if (Finished != null)
			{
				Finished(this, e);
			}
		}

		/// <summary>
		/// The entity's object id from the SDK manager, for the access type of the root menu; null
		/// when the SDK has no such object.
		/// </summary>
		protected ISDKDDObjectID GetSdkObjectID(IEddEntity entity)
		{
			return DtmBridge.SdkManager.GetObjectID(SdkObserverManager.SdkAccessType(DtmBridge.GuiConfiguration.DtmSettings.RootMenuAccess), entity.EntityName);
		}

		/// <summary>
		/// A new async status whose end finishes the command, on the user interface's thread.
		/// </summary>
		protected ISDKAsyncStatus GetSdkAsyncStatus()
		{
			SdkAsyncStatus status = new SdkAsyncStatus();
			status.AssignSynchronizeInvokeProvider(DtmBridge.DtmUserInterface as ISynchronizeInvoke);
			status.StatusChanged += new EventHandler(OnSdkAsyncStatusChanged);
			return status;
		}

		#endregion

		#region Private methods 

		private void OnSdkAsyncStatusChanged(object sender, EventArgs e)
		{
			ISDKAsyncStatus status = (ISDKAsyncStatus)sender;
			status.StatusChanged -= new EventHandler(OnSdkAsyncStatusChanged);
			Finish(status.Status == enumSDKAsyncStatus.Success ? GuiCommandFinishedEventArgs.Success :
				new GuiCommandFinishedEventArgs(new GuiCommandException(status.ErrorInformation)));
		}

		#endregion
	}
}
