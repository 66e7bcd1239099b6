/*
 * Observes the wave-line type attribute and turns each native SDK value into an EddWaveFormType.
 * The constructor passes vsoSTDVarWaveLineType to SdkObserver and registers
 * ParseNativeValueToEddWaveFormType through AssignParseNativeValueMethod. That method maps the
 * four known SDK wave types onto their EDD counterparts. It reports any other value through
 * DbC.Fail.
 */
using SDKTYPELIBLib;
using System;
using System.ComponentModel;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
    /// <remarks>
    /// The implementation of the ObserverManagerBase is in way <see cref="http://de.wikipedia.org/wiki/Observer_Pattern"/> was implemented.
    /// </remarks>
    public class SdkWaveFormTypeObserver : SdkObserver
    {
        public SdkWaveFormTypeObserver(ObserverManagerBase manager, ISDKObserver sdkObserver, object initialValue, ISynchronizeInvoke synchronizeInvokeProvider)
            : base(manager, enumSDKStdAttributeObserver.vsoSTDVarWaveLineType, sdkObserver, initialValue, synchronizeInvokeProvider)
        {
            // Must run in the constructor, so the parser is set before any native value reaches
            // this observer.
            AssignParseNativeValueMethod(ParseNativeValueToEddWaveFormType);
        }

        #region Methods
        /// <summary>
        /// Converts the native value to an int, casts it to enumSDKDDWaveFormType, maps it and
        /// stores the result in arguments.Value.
        /// </summary>
        private void ParseNativeValueToEddWaveFormType(ParseNativeValueMethodArgs arguments)
        {
            // A null native value is skipped entirely, leaving arguments.Value as it was.
            if (arguments.NativeValue != null)
            {
                try
                {
                    // Convert.ToInt32 accepts boxed integers and numeric strings. An input it
                    // cannot convert throws, and the catch below reports it.
                    enumSDKDDWaveFormType sdkWaveFormType = (enumSDKDDWaveFormType)Convert.ToInt32(arguments.NativeValue);

                    EddWaveFormType eddWaveFormType = EddWaveFormType.vwsUnknown;
                    switch (sdkWaveFormType)
                    {
                        case enumSDKDDWaveFormType.vtWaveTypeVertical:
                            eddWaveFormType = EddWaveFormType.vwsVertical;
                            break;
                        case enumSDKDDWaveFormType.vtWaveTypeXYY:
                            eddWaveFormType = EddWaveFormType.vwsXYY;
                            break;
                        case enumSDKDDWaveFormType.vtWaveTypeUnknown:
                            eddWaveFormType = EddWaveFormType.vwsUnknown;
                            break;
                        case enumSDKDDWaveFormType.vtWaveTypeXYX:
                            eddWaveFormType = EddWaveFormType.vwsXYX;
                            break;
                        default:
                            // Values outside the four listed members end here. The catch below
                            // reports them, and arguments.Value keeps its previous value.
                            throw new InvalidOperationException
                                (string.Format("Unknown native value is received: {0}.", sdkWaveFormType));
                    }

                    // Value is written only when the mapped type differs. For example, a stored
                    // vwsXYY followed by a native vtWaveTypeXYY leaves it untouched.
                    if ((EddWaveFormType)arguments.Value != eddWaveFormType)
                    {
                        arguments.Value = eddWaveFormType;
                    }
                }
                catch (Exception ex)
                {
                    // Reports every exception from the conversion, the unknown-value case or the
                    // comparison. Nothing is rethrown from here.
                    DbC.Fail(this, "Failed to parse variable type attribute value.", ex);
                }
            }
        }
        #endregion
    }
}
