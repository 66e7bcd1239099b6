/*
 * Builds command objects for EDD entities by pairing the bridge given at construction with the
 * entity the command acts on. Each Create method returns a new command on every call. The DTM
 * factory takes the bridge but keeps nothing from it.
 */
using ZenbeFen.GenericUI.Commands;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.EddEntities;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands
{
	/// <summary>
	/// Makes the EDD commands of a bridge.
	/// </summary>
	public class SdkEddCommandFactory : IEddCommandFactory
	{
		private readonly SdkDtmBridge _DtmBridge;

		public SdkEddCommandFactory(SdkDtmBridge dtmBridge)
		{
			_DtmBridge = dtmBridge;
		}

		public IEddRefreshCommand CreateRefreshCommand(IEddEntity context)
		{
			return new SdkEddRefreshCommand(_DtmBridge, context);
		}

		public IEddLeaveCommand CreateLeaveCommand(IEddEntity context)
		{
			return new SdkEddLeaveCommand(_DtmBridge, context);
		}

		public IEddWriteCommand CreateWriteCommand(IEddEntity context, object value)
		{
			return new SdkEddWriteCommand(_DtmBridge, context, value);
		}

		public IEddExecuteCommand CreateExecuteCommand(IEddEntity context)
		{
			return new SdkEddExecuteCommand(_DtmBridge, context);
		}

		/// <summary>
		/// With a display mode, the execute command is the menu variant, so callers choose between
		/// SdkEddExecuteCommand and SdkEddMenuExecuteCommand by overload.
		/// </summary>
		public IEddExecuteCommand CreateExecuteCommand(IEddEntity context, DisplayMode displayMode)
		{
			return new SdkEddMenuExecuteCommand(_DtmBridge, context, displayMode);
		}
	}

	/// <summary>
	/// Makes the commands on the DTM itself, of which the bridge has none.
	/// </summary>
	public class SdkDtmCommandFactory : IDtmCommandFactory
	{
		public SdkDtmCommandFactory(SdkDtmBridge dtmBridge)
		{
		}
	}
}
