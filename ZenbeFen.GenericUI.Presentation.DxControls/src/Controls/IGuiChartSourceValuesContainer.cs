namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
	/// <summary>
	/// Represents an interface of the values source container.
	/// </summary>
	public interface IGuiChartSourceValuesContainer
	{
		/// <summary>
		/// Sets the values of the container.
		/// </summary>
		/// <param name="values">Array of GuiChartSourceValue.</param>
		void SetValues(GuiChartSourceValue[] values);
	}
}
