/*
 * Converts a numeric SDK attribute value into a boxed double for the GUI, using
 * ParseNativeValueToNumericValue, which the constructor registers with the base observer. When the
 * native value is a reference to an EDD variable, it builds a nested SdkNumericValueObserver on
 * that variable's NTV_VALUE attribute. Changes in that nested observer are forwarded into this one
 * through SetValueInternal. Only one referenced observer is held at a time: a new reference
 * releases the old one, and Dispose and Kill release it too.
 */
using System;
using System.ComponentModel;


using CoDIA.Infrastructure.DesignByContract;

using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.Data;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.EddDataTypes;
using CoDIA.Infrastructure.Logging;
using SDKTYPELIBLib;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	/// <summary>
	/// Observer for all numeric attributes. Values of these attributes have System.Double type.
	/// Also some reference attributes are mapped to numeric attributes.
	/// If it is desirable to use a value of a numeric attribute that points to another
	/// attribute then actually a value of a referenced numeric attribute is set.
	/// </summary>
	public class SdkNumericValueObserver : SdkObserver
	{
		#region Private Fields
        private readonly SdkObserverManager _ObserverManager;
        private readonly EddAccessType _AccessType;
        /// <summary>
        /// Nested observer for the referenced variable. It is null until a variable reference
        /// arrives, and again after Dispose or Kill.
        /// </summary>
        private SdkObserver _ReferencedValueObserver = null;
		#endregion Private Fields

		#region Constructors

        internal SdkNumericValueObserver(
            SdkObserverManager observerManager, 
            EddAccessType accessType,
            enumSDKStdAttributeObserver attribute,
            ISDKObserver sdkObserver,
            object initialValue,
            ISynchronizeInvoke synchronizeInvokeProvider)
            : base(observerManager, attribute, sdkObserver, initialValue, synchronizeInvokeProvider)
		{
            _AccessType = accessType;
            _ObserverManager = observerManager;
            // Hooks the parse method into the base observer so that incoming native values are
            // converted by it.
            AssignParseNativeValueMethod(ParseNativeValueToNumericValue);
        }
		#endregion Constructors

		#region Protected Methods

        /// <summary>
        /// <see cref="Control.Dispose"/>.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The nested observer is detached before it is disposed, so it cannot call back
                // while being torn down.
                if (_ReferencedValueObserver != null)
                {
                    _ReferencedValueObserver.ValueChanged -= OnReferencedValueObserver_ValueChanged;
                    _ReferencedValueObserver.Dispose();
                    _ReferencedValueObserver = null;
                }
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// <see cref="IEddBaseObserver.Kill"/>
        /// </summary>
        public override void Kill()
        {
            base.Kill();
            // Kill is passed on to the nested observer, which is then dropped.
            if (_ReferencedValueObserver != null)
            {
                _ReferencedValueObserver.Kill();
                _ReferencedValueObserver = null;
            }
        }

		#endregion Protected Methods

		#region Private Methods

    	private void ParseNativeValueToNumericValue(ParseNativeValueMethodArgs arguments)
		{
            // A null native value leaves arguments.Value unchanged.
            if (arguments.NativeValue != null)
            {
                try
                {
                    // Is the native value is a reference to an other attribute? 
                    if (arguments.NativeValue is ISDKDDObjectReference)
                    {
                        ISDKDDObjectReference referenceNativeValue = (ISDKDDObjectReference)arguments.NativeValue;
                        // Only variable references are followed; any other object type throws and
                        // is reported through DbC.Fail.
                        if (referenceNativeValue.Type == enumSDKDDObjectType.DD_OBJECT_TYPE_VAR)
                        {
                            // If we already referenced to an other attribute, we have to release this reference.
                            if(_ReferencedValueObserver != null) 
                            {
                                // Unsubscribing first means the previously referenced variable can
                                // no longer push values into this observer.
                                _ReferencedValueObserver.ValueChanged -= OnReferencedValueObserver_ValueChanged;
                                _ReferencedValueObserver.Dispose();
                                _ReferencedValueObserver = null;
                            }

                            SdkObjectObserver objectObserver = _ObserverManager.GetSdkObjectObserver(referenceNativeValue.Name, _AccessType);
                            ISDKObserver attributeObserver = _ObserverManager.GetSdkAttributeObserver(objectObserver, enumSDKStdAttributeObserver.NTV_VALUE_IND);
                            // The nested observer uses this same parser, so a chain of references
                            // is followed one level at a time, with each level forwarding to the
                            // one above it. Its initial value is null, so its first numeric value
                            // always counts as a change.
                            this._ReferencedValueObserver = new SdkNumericValueObserver(
                                this._ObserverManager,
                                this._AccessType,
                                enumSDKStdAttributeObserver.NTV_VALUE_IND,
                                attributeObserver,
                                null,
                                this._ObserverManager.SynchronizeInvokeProvider);
                            this._ReferencedValueObserver.ValueChanged += OnReferencedValueObserver_ValueChanged;
                            // In this branch arguments.Value is not set; this observer's value
                            // changes only when the nested observer raises ValueChanged.
                            this._ReferencedValueObserver.Enabled = true;
                        }
                        else
                            throw new InvalidOperationException(String.Format("Reference to EDD Variable is expected, but {0} is received.", referenceNativeValue.Type));
                    }
                    else if (GuiHelper.IsNumeric(arguments.NativeValue))
                    {
                        // Example: a native int 5 becomes a boxed double 5.0. If the current value
                        // is a boxed int 5, the type check replaces it even though the numbers
                        // match.
                        object nativeValueAsDouble = Convert.ToDouble(arguments.NativeValue);
                        object value = arguments.Value;
                        // Every numeric type is stored as a double. The value is replaced when it
                        // is null, has a different boxed type, or compares unequal.
                        if (value == null || value.GetType() != nativeValueAsDouble.GetType() || ((IComparable)value).CompareTo(nativeValueAsDouble) != 0)
                        {
                            arguments.Value = nativeValueAsDouble;
                        }
                    }
                    else
                        Log.Error(this, "Non numeric value is received: " + arguments.NativeValue.ToString());
                }
                catch (Exception ex)
                {
                    DbC.Fail(this, "Failed to parse a numeric attribute value.", ex);
                }
            }
		}

        private void OnReferencedValueObserver_ValueChanged(object sender, EventArgs e)
        {
            // Kill sets the field to null without removing this handler, so the guard skips events
            // that arrive after that.
            if (_ReferencedValueObserver != null)
            {
                // Copies the referenced variable's current value into this observer.
                SetValueInternal(_ReferencedValueObserver.Value);
            }
        }

        #endregion Private Methods
    }
}
