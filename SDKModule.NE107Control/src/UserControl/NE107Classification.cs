/*
 * Enumerations for image size and for NE107 device classification states.
 */
namespace SDKModule.NE107Control.UserControl
{
	public enum enImageSize
	{
		Big,
		Small
	}
	//---------------------------------------------------
	public enum enNE107Classification
	{
		/// <summary>
		/// Unknown is zero, so a default-initialized value reads as Unknown and the rest count up
		/// from it.
		/// </summary>
		Unknown=0,
		FieldDevicesOperational ,
		OffScale,
		Simulation,
		NoTranslation,
		TranslationError,
		AOperational,
		ANonHART,
		ACommunicationAlert,
		ASimulation,
		AOffScale,
		FixedCurrentMode,
		Saturated,
		Alert
	}
}
