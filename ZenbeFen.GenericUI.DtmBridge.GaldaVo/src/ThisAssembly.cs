internal class ThisAssembly {
	/// <summary>
	/// Version and InformationalVersion carry the same value here.
	/// </summary>
	internal const string Version = "1.0.0.0";
	internal const string InformationalVersion = "1.0.0.0";
	internal const string Copyright = "© ZenbeFen GmbH.  All rights reserved.";
	internal const string Company = "ZenbeFen GmbH";
	internal const string Product = "ZenbeFen GenericUI Framework";
	internal const string Title = "ZenbeFen.GenericUI.DtmBridge.GaldaVo.dll";
	internal const string Description = "ZenbeFen.GenericUI.DtmBridge.GaldaVo.dll";
	internal const string DefaultAlias = "ZenbeFen.GenericUI.DtmBridge.GaldaVo.dll";
}
