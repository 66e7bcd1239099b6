using SDKTYPELIBLib;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.EddEntities.Properties;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.Commands;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Represents the EDD Menu Execute command implementation.
	/// </summary>
	public sealed class SdkEddMenuExecuteCommand : SdkEddExecuteCommand
	{

		/// <summary>
		/// The default DisplayMode value selects modal display; any other value opens non-modal.
		/// </summary>
		private DisplayMode _displayMode;

		#region Internal constructors 

		/// <summary>
		/// Initializes a new instance of the SdkEddMenuExecuteCommand class.
		/// </summary>
		/// <param name="dtmBridge">The DTM bridge.</param>
		/// <param name="context">The command context.</param>
		/// <param name="displayMode">The display mode.</param>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		internal SdkEddMenuExecuteCommand(SdkDtmBridgeBase dtmBridge, IEddEntity context, 
			ZenbeFen.GenericUI.Commands.DisplayMode displayMode)
			: base(dtmBridge, context)
		{
			// Stored to override the base class, which reads modality from the menu's Style.
			_displayMode = displayMode;
		}

		#endregion

		#region Protected methods 

		/// <summary>
		/// Gets the modal display mode.
		/// </summary>
		/// <value>The modal display mode.</value>
		protected override bool ModalDisplayMode
		{
			get
			{
				// Ignores the menu Style entirely, so the caller's display mode always wins.
				if (this._displayMode != default(DisplayMode))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		#endregion

	} // class SdkEddMenuExecuteCommand

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
