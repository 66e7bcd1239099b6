/// <summary>
/// Internal assembly metadata constants; title, description and default alias all hold the same
/// assembly file name.
/// </summary>
class ThisAssembly
{
                internal const string Title = "ZenbeFen.GenericUI.Presentation.DxControls.dll";
                internal const string Description = "ZenbeFen.GenericUI.Presentation.DxControls.dll";
                internal const string DefaultAlias = "ZenbeFen.GenericUI.Presentation.DxControls.dll";
}
