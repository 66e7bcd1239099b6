using System;

using SDKTYPELIBLib;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Represents the EDD Leave command implementation.
	/// </summary>
	public sealed class SdkEddLeaveCommand : SdkEddCommandBase, IEddLeaveCommand
	{

		#region Internal constructors 

		/// <summary>
		/// Initializes a new instance of the SdkEddLeaveCommand class.
		/// </summary>
		/// <param name="dtmBridge">The DTM bridge.</param>
		/// <param name="context">The command context.</param>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		internal SdkEddLeaveCommand(SdkDtmBridgeBase dtmBridge, IEddEntity context)
			: base(dtmBridge, context)
		{
		}

		#endregion

		#region Overriden methods from IGuiCommand interface

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		protected override void ExecuteImpl()
		{
			// determine type of the Context
			if (this.Context is IEddMenu)
				this.ExecuteMenuPostEditActions();
			else if (this.Context is IEddVariable)
				this.ExecuteVariablePostEditActions();
			else if (this.Context is IEddMethod)
				this.ExecuteMethodPostEditActions();
			else if (this.Context is IEddEditDisplay)
				this.ExecuteEditDisplayPostEditActions();
			else
				throw new GuiCommandException(string.Format("Unable perform IEddLeaveCommand command. "
					+ "The Context is unsupported: {0}.", this.Context.EntityRef));
		}

		/// <summary>
		/// Executes menu post edit actions. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteMenuPostEditActions()
		{
			// obtain menu's SdkObjectID
			ISDKDDObjectID sdkObjectID = GetSdkObjectID(this.Context);
			// A menu exit needs only the menu's own ID, no parent.
			if (sdkObjectID != null)
			{
				SdkDDProcessing.ExitMenu(sdkObjectID, this.GetSdkAsyncStatus());
			}
			else
			{
				Finish(new GuiCommandFinishedEventArgs(
					new GuiCommandException(string.Format(
					"Failed to get SDK object ID for: {0}.", this.Context.EntityRef))));
			}
		}

		/// <summary>
		/// Executes variable post edit actions. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteVariablePostEditActions()
		{
			// obtain parent SdkObjectID
			ISDKDDObjectID parentSdkObjectID = null;
			// The nearest menu or edit display ancestor decides which SDK exit call is used.
			IEddEntity parent = Context.FilterParent(new Type[] { 
				typeof(IEddMenu), typeof(IEddEditDisplay) });
			if (parent != null)
			{
				parentSdkObjectID = GetSdkObjectID(parent);
			}
			// obtain Context's SdkObjectID
			ISDKDDObjectID sdkObjectID = GetSdkObjectID(this.Context);
			// Both IDs are required; a variable with no menu or edit display ancestor finishes
			// with an error.
			if ((sdkObjectID != null) && (parentSdkObjectID != null))
			{
				// Edit display parents take precedence over the menu branch; any other parent is a
				// menu, because of the filter above.
				if (parent is IEddEditDisplay)
				{
					SdkDDProcessing.ExitEditDisplayObject(parentSdkObjectID, sdkObjectID, this.GetSdkAsyncStatus());
				}
				else
				{
					SdkDDProcessing.ExitMenuObject(parentSdkObjectID, sdkObjectID, this.GetSdkAsyncStatus());
				}
			}
			else
			{
				Finish(new GuiCommandFinishedEventArgs(
					new GuiCommandException(string.Format(
					"Failed to get SDK object ID for: {0}.", this.Context.EntityRef))));
			}
		}

		/// <summary>
		/// Executes method post edit actions. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteMethodPostEditActions()
		{
			// Methods leave their parent exactly as variables do, so the variable path is reused.
			this.ExecuteVariablePostEditActions();
		}

		/// <summary>
		/// Executes edit display post edit actions. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteEditDisplayPostEditActions()
		{
			// obtain Context's SdkObjectID
			ISDKDDObjectID sdkObjectID = GetSdkObjectID(this.Context);
			if (sdkObjectID != null)
			{
				// Leaving an edit display itself, as opposed to an object inside it, needs only
				// its own ID.
				SdkDDProcessing.ExitEditDisplay(sdkObjectID, this.GetSdkAsyncStatus());
			}
			else
			{
				Finish(new GuiCommandFinishedEventArgs(
					new GuiCommandException(string.Format(
					"Failed to get SDK object ID for: {0}.", this.Context.EntityRef))));
			}
		}

		#endregion

	} // class SdkEddLeaveCommand

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
