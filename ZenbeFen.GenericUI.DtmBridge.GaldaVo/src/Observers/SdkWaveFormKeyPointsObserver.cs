/*
 * Observes wave-form point arrays for the key points of a wave line. The class adds nothing of its
 * own: it hands the vsoSTDVarWaveLineKeyPointObserver attribute kind, together with every
 * constructor argument, to SdkWaveFormPointsObserver.
 */
using SDKTYPELIBLib;
using System.ComponentModel;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
    /// <remarks>
    /// The implementation of the ObserverManagerBase is in way <see cref="http://de.wikipedia.org/wiki/Observer_Pattern"/> was implemented.
    /// </remarks>
    public class SdkWaveFormKeyPointsObserver : SdkWaveFormPointsObserver
    {
        /// <summary>
        /// The attribute kind passed to the base is the only thing that sets this class apart from
        /// SdkWaveFormDataObserver.
        /// </summary>
        public SdkWaveFormKeyPointsObserver(ObserverManagerBase manager, ISDKObserver sdkObserver, IEddWaveFormPoint[] initialValue, ISynchronizeInvoke synchronizeInvokeProvider, IDtmBridge dtmBridge)
            : base(manager, enumSDKStdAttributeObserver.vsoSTDVarWaveLineKeyPointObserver, sdkObserver, initialValue, synchronizeInvokeProvider, dtmBridge)
        {
        }
    }
}
