using System;

using SDKTYPELIBLib;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.EddEntities.Properties;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.Presentation;
using ZenbeFen.GenericUI.Presentation.Controls;
using ZenbeFen.GenericUI.Presentation.Messages;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Represents the EDD Execute command implementation.
	/// </summary>
	public class SdkEddExecuteCommand : SdkEddCommandBase, IEddExecuteCommand
	{
		#region Private fields 

		/// <summary>
		/// The EDDEditDisplay form.
		/// </summary>
		private IEddEditDisplayForm _EditDisplayForm;

		#endregion

		#region Internal constructors 

		/// <summary>
		/// Initializes a new instance of the SdkEddExecuteCommand class.
		/// </summary>
		/// <param name="dtmBridge">The DTM bridge.</param>
		/// <param name="context">The command context.</param>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		internal SdkEddExecuteCommand(SdkDtmBridgeBase dtmBridge, IEddEntity context)
			: base(dtmBridge, context)
		{
            // The form is created lazily by ExecuteEditDisplay; a null here is what lets that
            // method's single-use precondition pass.
            _EditDisplayForm = null;
		}

		#endregion

		#region IDisposable implementation 

		/// <summary>
		/// Frees, releases, or resets unmanaged resources.
		/// </summary>
		/// <param name="disposing"> If <b>true</b> call dispose on managed objects.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the managed form is released here, so a finalizer-driven call with disposing
			// false leaves it alone.
			if (disposing)
			{
				if (_EditDisplayForm != null)
				{
					_EditDisplayForm.Dispose();
					// Clearing the field keeps a later Dispose or close handler from disposing the
					// form twice.
					_EditDisplayForm = null;
				}
			}

			// call the inherited class/interface method
			base.Dispose(disposing);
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
				this.ExecuteMenu();
			else if (this.Context is IEddMethod)
				this.ExecuteMethod();
			else if (this.Context is IEddEditDisplay)
				this.ExecuteEditDisplay();
			else
				throw new GuiCommandException(string.Format("Unable perform IEddExecuteCommand command. "
					+ "The Context is unsupported: {0}.", this.Context.EntityRef));
		}

		/// <summary>
		/// Executes menu. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteMenu()
		{
			// obtain parent SdkObjectID
			ISDKDDObjectID parentSdkObjectID = null;
			// A missing menu parent is tolerated here: the menu is then executed with a null
			// parent ID, unlike methods and variables.
			IEddEntity parent = Context.FilterParent(typeof(IEddMenu));
			if (parent != null)
			{
				parentSdkObjectID = GetSdkObjectID(parent);
			}
			// obtain Context's SdkObjectID
			ISDKDDObjectID sdkObjectID = GetSdkObjectID(this.Context);
			if (sdkObjectID != null)
			{
				// obtain the menu tool DTM bridge module ID
				ProgIdAttribute cwdtmbridgeAttribute =
					(ProgIdAttribute)Attribute.GetCustomAttribute(
					this.DtmBridge.DtmUserInterface.GetType(), typeof(ProgIdAttribute));
				// obtain parameters
				string menuName = ((IEddMenu)Context).Label;
				// When the user interface type carries no ProgIdAttribute, the invoking module ID
				// is passed on as null.
				string invokingModuleID = cwdtmbridgeAttribute != null ? cwdtmbridgeAttribute.Value : null;
				// Read once so the style string and the invoke data agree on modality.
				bool invokeModal = this.ModalDisplayMode;
				string menuStyle = invokeModal ?
					EddStyleInfo.DialogStyle : EddStyleInfo.WindowStyle;
				string toolbarMenu = this.DtmBridge.GuiConfiguration.DtmSettings.ToolbarMenu;
				// The init string is pipe-separated key=value pairs; the layout key is always set
				// to Standard, e.g. "K1=Name|K2=ONLINE|K3=Standard|K4=tb|K5=Dialog" with the
				// real key names taken from SdkDtmBridgeInitSettings.
				string initString = string.Format("{0}={1}|{2}={3}|{4}=Standard|{5}={6}|{7}={8}",
					SdkDtmBridgeInitSettings._InitStringRootMenuKey, Context.EntityName,
					SdkDtmBridgeInitSettings._InitStringAcessTypeKey, ((IEddMenu)Context).Access == EddAccessType.eatONLINE ? "ONLINE" : "OFFLINE", 
					SdkDtmBridgeInitSettings._InitStringGuiLayoutKey, SdkDtmBridgeInitSettings._InitStringToolbarMenuKey, toolbarMenu,
					SdkDtmBridgeInitSettings._InitStringMenuStyleKey, menuStyle);
				// The SDK call is asynchronous; completion is reported through the async status,
				// so Finish is only called here on failure.
				SdkMenuModuleInvokeData menuInvokeData = new SdkMenuModuleInvokeData(this.DtmBridge.SdkModuleID,
					menuName, invokeModal, invokingModuleID, initString);
				// check the invoke data
				if (!menuInvokeData.IsEmpty)
				{
					// parentSdkObjectID may be null at this point when the menu has no menu
					// ancestor.
					SdkDDProcessing.ExecuteMenuObject(parentSdkObjectID, sdkObjectID,
						menuInvokeData, this.GetSdkAsyncStatus());
				}
				else
				{
					// Failures are reported through Finish instead of throwing, so callers always
					// receive a finished event.
					Finish(new GuiCommandFinishedEventArgs(
						new GuiCommandException(string.Format(
						"Failed to get invoke data for EDD Menu: {0}.", Context.EntityRef))));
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
		/// Executes method. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteMethod()
		{
			// obtain parent SdkObjectID
			ISDKDDObjectID parentSdkObjectID = null;
			IEddEntity parent = Context.FilterParent(typeof(IEddMenu));
			if (parent != null)
			{
				parentSdkObjectID = GetSdkObjectID(parent);
			}
			// obtain Context's SdkObjectID
			ISDKDDObjectID sdkObjectID = GetSdkObjectID(this.Context);
			// Unlike menus, a method needs a menu parent; without one the command finishes with an
			// error.
			if ((sdkObjectID != null) && (parentSdkObjectID != null))
			{
				// Null invoke data marks this as a method execution rather than a menu opening.
				SdkDDProcessing.ExecuteMenuObject(parentSdkObjectID, sdkObjectID, null, this.GetSdkAsyncStatus());
			}
			else
			{
				Finish(new GuiCommandFinishedEventArgs(
					new GuiCommandException(string.Format(
					"Failed to get SDK object ID for: {0}.", this.Context.EntityRef))));
			}
		}

		/// <summary>
		/// Executes the edit display. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void ExecuteEditDisplay()
		{
			// Each command instance can show only one edit display form; a second execute while it
			// is open violates this contract.
			DbC.Require(this, _EditDisplayForm == null, "The EditDisplayForm is already initialized.");

			// create the form for current EDD edit display
			_EditDisplayForm = DtmBridge.GuiControlFactory.CreateEddEditDisplayForm();
			// subscribe to the window close event
			_EditDisplayForm.Closed += new EventHandler(OnEditDisplayFormClosed);
			// initialize the form
			_EditDisplayForm.Initialize(DtmBridge, this.Context as IEddEditDisplay);
			// show the form
			DtmBridge.DtmUserInterface.SendMessage(new GuiDtmShowEmbeddedFormMessage(_EditDisplayForm, true, System.Drawing.Point.Empty, null));
		}

		#endregion

		#region Private methods 

		/// <summary>
		/// Called when the edit display form is closed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event data.</param>
		private void OnEditDisplayFormClosed(object sender, EventArgs e)
		{
			// The command stays unfinished until the form closes, so the close event is what
			// completes it.
			DbC.RequireMemberNotNull(this, _EditDisplayForm);

			// dispose the edit display form
			_EditDisplayForm.Dispose();
			// Nulling the field keeps Dispose from disposing the already disposed form again.
			_EditDisplayForm = null;
			// finish the command
			Finish(GuiCommandFinishedEventArgs.Success);
		}

		/// <summary>
		/// Gets the modal display mode.
		/// </summary>
		/// <value>The modal display mode.</value>
		protected virtual bool ModalDisplayMode
		{
			get
			{
				// Throws InvalidCastException unless Context is an IEddMenu, so only the menu path
				// may read this property; a null Style throws on Equals.
				string menuStyle = ((IEddMenu)this.Context).Style;
				// Only the style DIALOG, in any letter case, opens modally; any other style opens
				// as a window.
				bool invokeModal = menuStyle.Equals(EddStyleInfo.DialogStyle,
					System.StringComparison.InvariantCultureIgnoreCase);
				return invokeModal;
			}
		}

		#endregion

	} // class SdkEddExecuteCommand

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
