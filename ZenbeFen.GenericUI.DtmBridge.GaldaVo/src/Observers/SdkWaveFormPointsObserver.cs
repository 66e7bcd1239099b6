/*
 * Turns the observer's native value into waveform points. The base observer calls the parsing
 * method registered in the constructor, which reads one point per row of a two-dimensional array.
 * It replaces the observer's value only when the points differ, and parse errors are reported
 * through DbC.Fail instead of escaping.
 */
using System;
using System.ComponentModel;
using System.Linq;

using CoDIA.Infrastructure.DesignByContract;
using SDKTYPELIBLib;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	/// <summary>
	/// Base of the waveform observers: parses a native 2-dimensional array of x and y values into
	/// IEddWaveFormPoint[]; equal points keep the old array.
	/// </summary>
	public class SdkWaveFormPointsObserver : SdkObserver
	{
		#region Constructors
		public SdkWaveFormPointsObserver(ObserverManagerBase manager, enumSDKStdAttributeObserver attribute, ISDKObserver sdkObserver, IEddWaveFormPoint[] initialValue, ISynchronizeInvoke synchronizeInvokeProvider, IDtmBridge dtmBridge)
			: base(manager, attribute, sdkObserver, initialValue ?? new IEddWaveFormPoint[0], synchronizeInvokeProvider)
		{
			AssignParseNativeValueMethod(ParseNativeValueToWaveFormPoints);
		}
		#endregion Constructors

		#region Private Methods
		private void ParseNativeValueToWaveFormPoints(ParseNativeValueMethodArgs arguments)
		{
			// A null native value leaves the current points unchanged.
			if (arguments.NativeValue != null)
			{
				try
				{
					DbC.Require(this, arguments.NativeValue is Array && ((Array)arguments.NativeValue).Rank == 2, "The native value isn't a 2-dimensional Array.");
					Array array = (Array)arguments.NativeValue;
					// x is the first column whatever the array's lower bounds; y is the column
					// after it, and further columns are ignored. For bounds [1..3, 1..2], rows 1
					// to 3 give three points from columns 1 and 2.
					int x = array.GetLowerBound(1);
					IEddWaveFormPoint[] points = new IEddWaveFormPoint[array.GetLength(0)];
					for (int i = 0; i < points.Length; i++)
					{
						int row = array.GetLowerBound(0) + i;
						points[i] = new EddWaveFormPoint(Convert.ToDouble(array.GetValue(row, x)), Convert.ToDouble(array.GetValue(row, x + 1)));
					}
					// SequenceEqual compares with EddWaveFormPoint.Equals, so an identical set of
					// points keeps the old array instance.
					if (!points.SequenceEqual((IEddWaveFormPoint[])arguments.Value))
					{
						arguments.Value = points;
					}
				}
				catch (Exception ex)
				{
					DbC.Fail(this, "Failed to parse waveform points.", ex);
				}
			}
		}
		#endregion Private Methods
	}
}
