using System;

using SDKTYPELIBLib;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Represents the EDD Write command implementation.
	/// </summary>
	public sealed class SdkEddWriteCommand : SdkEddCommandBase, IEddWriteCommand
	{
		#region Private fields 

		/// <summary>
		/// The value.
		/// </summary>
		private readonly Object _Value;

		#endregion

		#region Internal constructors 

		/// <summary>
		/// Initializes a new instance of the SdkEddWriteCommand class.
		/// </summary>
		/// <param name="dtmBridge">The DTM bridge.</param>
		/// <param name="context">The command context.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		internal SdkEddWriteCommand(SdkDtmBridgeBase dtmBridge, IEddEntity context, Object value)
			: base(dtmBridge, context)
		{
			// A null value is rejected at construction, so Value is never null.
			DbC.RequireParameterNotNull(this, value);

			_Value = value;
		}

		#endregion

		#region Public properties 

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public Object Value
		{
			get
			{
				return _Value;
			}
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
			if (this.Context is IEddVariable)
				this.WriteVariable();
			else
				throw new GuiCommandException(string.Format("Unable perform IEddWriteCommand command. "
					+ "The Context is unsupported: {0}.", this.Context.EntityRef));
		}

		/// <summary>
		/// Writes the variable. This method executes the command.
		/// </summary>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		private void WriteVariable()
		{
			// EDD value wrappers are unwrapped to their native value; any other object is passed
			// to the SDK as is.
			object parameter = Value as IEddVariableValue != null ? ((IEddVariableValue)Value).NativeValue : Value;
			// A wrapper whose native value is null ends the command with an error instead of
			// writing.
			if (parameter != null)
			{
				// obtain parent SdkObjectID
				ISDKDDObjectID parentSdkObjectID = null;
				// The value is written in the scope of its nearest menu or edit display, matching
				// the leave command.
				IEddEntity parent = Context.FilterParent(new Type[] { 
				typeof(IEddMenu), typeof(IEddEditDisplay) });
				if (parent != null)
				{
					parentSdkObjectID = GetSdkObjectID(parent);
				}
				// obtain Context's SdkObjectID
				ISDKDDObjectID sdkObjectID = GetSdkObjectID(this.Context);
				if ((sdkObjectID != null) && (parentSdkObjectID != null))
				{
					if (parent is IEddEditDisplay)
					{
						// Writing goes through the same execute-object calls as menus, with the
						// value as the parameter.
						SdkDDProcessing.ExecuteEditDisplayObject(parentSdkObjectID, sdkObjectID,
							parameter, this.GetSdkAsyncStatus());
					}
					else
					{
						SdkDDProcessing.ExecuteMenuObject(parentSdkObjectID, sdkObjectID,
							parameter, this.GetSdkAsyncStatus());
					}
				}
				else
				{
					Finish(new GuiCommandFinishedEventArgs(
						new GuiCommandException(string.Format(
						"Failed to get SDK object ID for: {0}.", this.Context.EntityRef))));
				}
			}
			else
			{
				Finish(new GuiCommandFinishedEventArgs(new GuiCommandException("Failed to cast Value to IEddVariableValue type.")));
			}
		}

		#endregion

	} // class SdkEddWriteCommand

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
