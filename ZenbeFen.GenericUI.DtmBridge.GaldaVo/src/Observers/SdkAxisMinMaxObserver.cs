using System;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.Observers;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.EddObservers;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.DtmBridge.Observers;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{

	/// <summary>
	/// Provides min-max axis observability.
	/// </summary>
	public class SdkAxisMinMaxObserver : ObserverBase, IKillable
	{

		#region Private fields 

		/// <summary>
		/// The minimum value observer.
		/// </summary>
		private SdkNumericValueObserver _MinValueObserver;

		/// <summary>
		/// The maximum value observer.
		/// </summary>
		private SdkNumericValueObserver _MaxValueObserver;

		#endregion

		#region Public constructors 

		/// <summary>
		/// Initializes a new instance of the SdkAxisMinMaxObserver class.
		/// </summary>
		/// <param name="manager">The EDD observer manager.</param>
		/// <param name="minValueObserver">The minimum value observer.</param>
		/// <param name="maxValueObserver">The maximum value observer.</param>
		public SdkAxisMinMaxObserver(ObserverManagerBase manager, SdkNumericValueObserver minValueObserver, SdkNumericValueObserver maxValueObserver)
			: base(manager, EddRangeInterval.Empty)
		{
			// Both inner observers are mandatory; the range starts empty until one reports.
			DbC.RequireParameterNotNull(this, minValueObserver);
			DbC.RequireParameterNotNull(this, maxValueObserver);

			_MinValueObserver = minValueObserver;
			_MaxValueObserver = maxValueObserver;

			_MinValueObserver.ValueChanged += new EventHandler(OnMinValueChanged);
			_MaxValueObserver.ValueChanged += new EventHandler(OnMaxValueChanged);
			// Enabled after subscribing so initial values reach the handlers.
			_MinValueObserver.Enabled = true;
			_MaxValueObserver.Enabled = true;

		}

		#endregion

		#region Protected methods 

		/// <summary>
		/// Disposes this instance of a SdkAxisMinMaxObserver.
		/// </summary>
		/// <param name="disposing"> Indicates whether or not the managed ressources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_MinValueObserver != null)
				{
					// Unsubscribing with a new delegate works because delegate removal compares
					// target and method.
					_MinValueObserver.ValueChanged -= new EventHandler(OnMinValueChanged);
					_MinValueObserver.Dispose();
					_MinValueObserver = null;
				}

				if (_MaxValueObserver != null)
				{
					_MaxValueObserver.ValueChanged -= new EventHandler(OnMaxValueChanged);
					_MaxValueObserver.Dispose();
					_MaxValueObserver = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Private methods 

		/// <summary>
		/// Called when the minimum value observer value has changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnMinValueChanged(object sender, EventArgs e)
		{
			try
			{
				// The cast assumes Value always holds an EddRangeInterval, which holds from the
				// base constructor onward.
				EddRangeInterval oldvalue = (EddRangeInterval)this.Value;
				EddRangeInterval newvalue = new EddRangeInterval(_MinValueObserver.Value, oldvalue.Max);
				// Unchanged ranges raise no notification, avoiding redundant chart updates.
				if (!oldvalue.Equals(newvalue))
				{
					// notify the value change
					SetValueInternal(newvalue);
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a bad cast or an invalid interval, is logged and the
				// previous range kept.
				Log.Error(this, "Failed to parse min value.", ex);
			}
		}

		/// <summary>
		/// Called when the maximum value observer value has changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnMaxValueChanged(object sender, EventArgs e)
		{
			try
			{
				EddRangeInterval oldvalue = (EddRangeInterval)this.Value;
				// Only the maximum is replaced; the current minimum is kept, e.g. (0,100) with a
				// new max 50 becomes (0,50).
				EddRangeInterval newvalue = new EddRangeInterval(oldvalue.Min, _MaxValueObserver.Value);
				if (!oldvalue.Equals(newvalue))
				{
					// notify the value change
					SetValueInternal(newvalue);
				}
			}
			catch (Exception ex)
			{
				Log.Error(this, "Failed to parse max value.", ex);
			}
		}

		#endregion

		#region IKillable implementation
		/// <summary>
		/// Kill the observer
		/// </summary>
		public void Kill()
		{
			// Kill does not unsubscribe the handlers or call Dispose; the inner observers are only
			// killed and released.
			if (_MinValueObserver != null)
			{
				_MinValueObserver.Kill();
				_MinValueObserver = null;
			}

			if (_MaxValueObserver != null)
			{
				_MaxValueObserver.Kill();
				_MaxValueObserver = null;
			}
		}
		#endregion

	} // class SdkAxisMinMaxObserver

} // namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
