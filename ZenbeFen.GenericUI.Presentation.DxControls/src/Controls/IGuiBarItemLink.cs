/*
 * Internal contract for a bar element that carries a readable and writable DevExpress BarItemLink.
 */
using DevExpress.XtraBars;

using CoDIA.Infrastructure.DesignByContract;


namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
	internal interface IGuiBarItemLink
	{		
		BarItemLink ItemLink { get; set; }
	}
}
