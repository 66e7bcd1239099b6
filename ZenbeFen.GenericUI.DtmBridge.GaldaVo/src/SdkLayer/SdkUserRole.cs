/*
 * Defines user roles numbered 0 to 4, from Observer up to Administrator.
 */
namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	public enum SdkUserRole
	{
		Observer = 0,
		Operator = 1,
		Maintenance = 2,
		PlanningEngineer = 3,
		Administrator = 4
	}
}
