using SDKTYPELIBLib;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Represents the EDD Refresh command implementation.
	/// </summary>
	public sealed class SdkEddRefreshCommand : SdkEddCommandBase, IEddRefreshCommand
	{

		#region Internal constructors 

		/// <summary>
		/// Initializes a new instance of the SdkEddRefreshCommand class.
		/// </summary>
		/// <param name="dtmBridge">The DTM bridge.</param>
		/// <param name="context">The command context.</param>
		/// <exception cref="GuiCommandException"> The command execution failed.</exception>
		internal SdkEddRefreshCommand(SdkDtmBridgeBase dtmBridge, IEddEntity context)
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
			// Always throws, so executing this command always fails.
			throw new GuiCommandException("Unable perform IEddRefreshCommand command. "
				+ "Not properly implemented.");
		}

		#endregion

	} // class SdkEddRefreshCommand

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
