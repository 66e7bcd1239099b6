/*
 * Declares an internal contract with one parameterless Kill method that returns nothing.
 */
namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	internal interface IKillable
	{
		void Kill();
	}
}
