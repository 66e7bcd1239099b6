using System;
using System.Runtime.InteropServices;

using CoDIA.Infrastructure.DesignByContract;

using ZenbeFen.GenericUI.DtmBridge.Observers.Base;

using SDKTYPELIBLib;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	/// <summary>
	/// This class is a proxy between the GUI bridge and the SDK. It is used just for debug purposes. 
	/// </summary>
	[Serializable, ComVisible(true)]
	public sealed class SdkObserverCallbackPureWrapper : ISDKObserverCallback
	{
		#region Private Fields

        /// <summary>
        /// The inner callback is not serialized, so a deserialized copy holds no callback and
        /// cannot forward calls.
        /// </summary>
        [NonSerialized]
		private readonly ISDKObserverCallback _Callback;

		#endregion Private Fields

		#region Constructors
        public SdkObserverCallbackPureWrapper(ISDKObserverCallback callback)
		{
            DbC.RequireParameterNotNull(this, callback);
            _Callback = callback;
		}

		#endregion Constructors

		#region Public Methods

        /// <summary>
        /// Callback method for SDK
        /// </summary>
        public void Update(int hObserver, object varNewValue)
        {
            // The call is forwarded unchanged, so the toolkit sees the wrapped callback's
            // behaviour exactly.
            _Callback.Update(hObserver, varNewValue);
        }

    	#endregion Public Methods
    }
}
