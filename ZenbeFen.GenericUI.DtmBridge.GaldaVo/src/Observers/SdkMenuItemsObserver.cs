/*
 * Turns the SDK's menu-items attribute, a two-dimensional array with one row per item whose first
 * three columns hold the name, the qualifier flags and the item type, into an IEddMenuItem array
 * for the GUI. The constructor hands ParseNativeValueToEddMenuItemArray to the base observer as
 * its parse hook, and the parsed array replaces arguments.Value only when it differs from the
 * value already held. Static-text rows take their text from label observers that are created on
 * demand and cached by name in _StaticTextObservers. When one of those labels changes, the last
 * native array is parsed again so the new text shows. Dispose and Kill release the label observers
 * and null the cache, and static-text rows are left out from then on.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

using System.Globalization;

using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.Core.Collections;
using ZenbeFen.GenericUI.Configuration;

using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.Data;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.DtmBridge.Observers;
using ZenbeFen.GenericUI.EddDataTypes;

using ZenbeFen.GenericUI.DtmBridge;

using SDKTYPELIBLib;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers
{
	/// <summary>
	/// Observer for "MenuItems" attribute.
    /// Represents as list of <see cref="IEddMenuItem"/> items.
	/// </summary>
	public class SdkMenuItemsObserver : SdkObserver
	{
		#region Private Fields
        /// <summary>
        /// Source of the SDK object and attribute observers from which label observers are built.
        /// </summary>
        private readonly SdkObserverManager _ObserverManager;
        /// <summary>
        /// Access type passed on when a label observer is created for a static-text item.
        /// </summary>
        private readonly EddAccessType _AccessType;
        /// <summary>
        /// Label observers keyed by static-text item name and reused across parses. The field is
        /// null after Dispose or Kill, and a null cache makes the parse skip static-text rows.
        /// </summary>
        private HybridDictionary _StaticTextObservers = new HybridDictionary();
        /// <summary>
        /// Clone of the last array that was parsed, kept so that a label change can feed it back
        /// through SetValueInternal.
        /// </summary>
        private Array _LastNativeValue = null;
        /// <summary>
        /// Its PrivateDialogsAllowed flag decides whether method items are kept in the parsed list.
        /// </summary>
        private IDtmBridge _DtmBridge;
		#endregion Private Fields

		#region Constructors

        internal SdkMenuItemsObserver(
            SdkObserverManager observerManager, 
            EddAccessType accessType,
            ISDKObserver sdkMenuItemsObserver,
            IEddMenuItem[] initialValue,
            ISynchronizeInvoke synchronizeInvokeProvider,
            IDtmBridge dtmBridge)
            : base(observerManager, enumSDKStdAttributeObserver.NTV_DD_MENU_ITEMS_IND, sdkMenuItemsObserver, initialValue, synchronizeInvokeProvider)
		{
            _AccessType = accessType;
            _ObserverManager = observerManager;
            _DtmBridge = dtmBridge;
            // Hooks the parse method into the base observer so that incoming native values are
            // converted by it.
            AssignParseNativeValueMethod(ParseNativeValueToEddMenuItemArray);
        }
		#endregion Constructors

		#region Protected Methods

        /// <summary>
        /// <see cref="Control.Dispose"/>
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The cache may already be null if Kill ran before Dispose.
                if (_StaticTextObservers != null)
                {
                    foreach (EddLabelObserver observer in _StaticTextObservers.Values)
                    {
                        if (observer != null)
                        {
                            observer.Dispose();
                        }
                    }
                    _StaticTextObservers = null;
                }
            }
            // With the kept array gone, OnStaticTextItemObserverValueChanged finds null and no
            // longer submits anything.
            _LastNativeValue = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// <see cref="IEddBaseObserver.Kill"/>
        /// </summary>
        public override void Kill()
        {
            // The base observer is killed first; the label observers are then detached and
            // disposed.
            base.Kill();
            // Kill releases the label observers, as Dispose does, and empties the cache.
            // Setting it to null also stops the parse from creating new ones.
            if (_StaticTextObservers != null)
            {
                foreach (EddLabelObserver observer in _StaticTextObservers.Values)
                {
                    // Removing the handler before disposing means a late label change can no
                    // longer call back into this observer.
                    observer.ValueChanged -= OnStaticTextItemObserverValueChanged;
                    observer.Dispose();
                }
                _StaticTextObservers.Clear();
                _StaticTextObservers = null;
            }
        }

		#endregion Protected Methods

		#region Private Methods

    	private void ParseNativeValueToEddMenuItemArray(ParseNativeValueMethodArgs arguments)
		{
            // A null native value leaves arguments.Value unchanged.
            if (arguments.NativeValue != null)
            {
                try
                {
                    DbC.Require(this, arguments.NativeValue is Array, "The native value isn't an Array.");
                    Array array = null;
                    // The rows are read from a copy taken under the source array's SyncRoot
                    // instead of from the shared array itself.
                    lock (((Array)arguments.NativeValue).SyncRoot)
                    {
                        array = ((Array)arguments.NativeValue).Clone() as Array;
                    }
                    // Rows are items and columns are fields, so a one-dimensional array is
                    // rejected here.
                    DbC.Require(this, array.Rank == 2, "The native value isn't a 2-dimensional Array.");

                    // The array is stored before the rows are processed, so a static-text observer
                    // created during this pass can later re-parse the same array.
                    _LastNativeValue = array;

                    ArrayList nativeVarItems = new ArrayList();
                    // Bounds come from the array itself, so arrays that do not start at zero also
                    // work. For example, with rows 1..3 and columns 1..3, item i reads its name
                    // from (i,1), its qualifiers from (i,2) and its type from (i,3).
                    for (int i = array.GetLowerBound(0); i <= array.GetUpperBound(0); i++)
                    {
                        object itemName = array.GetValue(i, array.GetLowerBound(1));
                        object itemQualifiers = array.GetValue(i, array.GetLowerBound(1) + 1);
                        object itemType = array.GetValue(i, array.GetLowerBound(1) + 2);
                        // A null name becomes empty, which sends entity items to the warning
                        // branch below.
                        string name = itemName == null ? String.Empty : itemName.ToString();
                        // Convert.ToInt32 turns a null cell into 0 before the cast to the enum.
                        enumSDKDDMenuItemQualifiers qualifiers = (enumSDKDDMenuItemQualifiers)Convert.ToInt32(itemQualifiers);
                        enumSDKDDMenuItemType type = (enumSDKDDMenuItemType)Convert.ToInt32(itemType);

                        EddEntityType entityType;
                        // Entity types only set entityType and fall through to the shared code
                        // after the switch. Layout items, static text and unknown types add their
                        // own item, or nothing, and continue with the next row.
                        switch (type)
                        {
                            case enumSDKDDMenuItemType.MENU_ITEM_METHOD_REF:
                                entityType = EddEntityType.Method;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_MENU_REF:
                                entityType = EddEntityType.Menu;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_VAR_REF:
                                entityType = EddEntityType.Variable;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_WAO_REF:
                                entityType = EddEntityType.WaoGroup;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_RESP_CODES_REF:
                                entityType = EddEntityType.ResponseCodes;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_COMMAND_REF:
                                entityType = EddEntityType.Command;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_PLOTTER_REF:
                                entityType = EddEntityType.Graph;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_REF_REF:
                                entityType = EddEntityType.Reference;
                                break;
                            case enumSDKDDMenuItemType.MENU_ITEM_COLUMN_BREAK:
                                nativeVarItems.Add(new EddColumnBreakMenuItem());
                                continue;
                            case enumSDKDDMenuItemType.MENU_ITEM_ROW_BREAK:
                                nativeVarItems.Add(new EddRowBreakMenuItem());
                                continue;
                            case enumSDKDDMenuItemType.MENU_ITEM_SEPARATOR:
                                nativeVarItems.Add(new EddSeparatorMenuItem());
                                continue;
                            case enumSDKDDMenuItemType.MENU_ITEM_STATIC_TEXT_REF:
                                {
                                    // After Kill or Dispose, static-text rows are left out
                                    // entirely.
                                    if (_StaticTextObservers == null)
                                    {
                                        continue;
                                    }
                                    // A cached observer supplies its current text straight away.
                                    EddLabelObserver staticTextObserver = _StaticTextObservers[name] as EddLabelObserver;
                                    if (staticTextObserver != null)
                                    {
                                        nativeVarItems.Add(new EddStaticTextMenuItem(staticTextObserver.Value));
                                        continue;
                                    }
                                    // A disposed observer does not create new label observers, and
                                    // the row is dropped.
                                    if (IsDisposed)
                                    {
                                        continue;
                                    }
                                    // The first time a name appears, the item shows empty text.
                                    // The new observer is cached and enabled, and its ValueChanged
                                    // handler re-parses the kept array so the text can be filled
                                    // in from the cache.
                                    nativeVarItems.Add(new EddStaticTextMenuItem(String.Empty));
                                    staticTextObserver = CreateStaticTextObserver(name, this._AccessType);
                                    _StaticTextObservers[name] = staticTextObserver;
                                    staticTextObserver.ValueChanged += OnStaticTextItemObserverValueChanged;
                                    staticTextObserver.Enabled = true;
                                    continue;
                                }
                            // Unknown types are logged and skipped, so the result can have fewer
                            // items than the array has rows.
                            default:
                                Log.Error(this, String.Format(
                                    CultureInfo.InvariantCulture,
                                    "The type of item at index {0} isn't supported: Name = {1}, Type = {2}, Qualifiers = {3}.",
                                        i, name, type, qualifiers)
                                );
                                continue;
                        }

                        if (name != String.Empty)
                        {
                            EddMenuItemQualifiers qualifiersAsCwType = EddMenuItemQualifiers.None;
                            // Each recognised SDK qualifier bit adds the matching
                            // EddMenuItemQualifiers flag, and UNDEFINED leaves None. Example: a
                            // row with ASSUMED and HIDDEN set yields Assumed | Hidden.
                            if (qualifiers != enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_UNDEFINED)
                            {
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_ASSUMED) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_ASSUMED)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.Assumed;
                                }
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_EXITS) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_EXITS)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.Exit;
                                }
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_FIRST_ROW_ONLY) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_FIRST_ROW_ONLY)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.FirstRowOnly;
                                }
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_HIDDEN) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_HIDDEN)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.Hidden;
                                }
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_IN_HIERARCHY) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_IN_HIERARCHY)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.InHierarchy;
                                }
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_READ) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_READ)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.Read;
                                }
                                if ((qualifiers & enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_SKIP) == enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_SKIP)
                                {
                                    qualifiersAsCwType = qualifiersAsCwType | EddMenuItemQualifiers.Skip;
                                }
                            }

                            EddEntityRef entityRef = new EddEntityRef(name, entityType);
                            EddEntityMenuItem item = new EddEntityMenuItem(entityRef, qualifiersAsCwType);

                            // Method items are dropped unless private dialogs are allowed; every
                            // other entity type is kept.
                            if (_DtmBridge.PrivateDialogsAllowed || entityType != EddEntityType.Method)
                            {
                                nativeVarItems.Add(item);
                            }
                        }
                        else
                        {
                            // Entity rows with no name are logged and produce no item.
                            Log.Warn(this, String.Format(
                                CultureInfo.InvariantCulture,
                                "A MenuItem ignored. The name of item at index {0} is empty: Name = {1}, Type = {2}, Qualifiers = {3}.",
                                    i, name, type, qualifiers)
                            );
                        }
                    }

                    IEddMenuItem[] copySdkItems = (IEddMenuItem[])nativeVarItems.ToArray(typeof(IEddMenuItem));
                    // The value currently held, against which the new list is compared.
                    IEddMenuItem[] copyGuiItems = (IEddMenuItem[])arguments.Value;

                    // The lists count as equal only when they have the same length and each pair
                    // at the same position compares to 0. In that case arguments.Value is left
                    // untouched, for example when a label changes but every rebuilt item compares
                    // equal.
                    bool equalArrays = (copyGuiItems.Length == copySdkItems.Length);
                    if (equalArrays)
                    {
                        for (int i = 0; i < copyGuiItems.Length; ++i)
                        {
                            if (((IComparable)copyGuiItems[i]).CompareTo(copySdkItems[i]) != 0)
                            {
                                equalArrays = false;
                                break;
                            }
                        }
                    }
                    if (!equalArrays)
                    {
                        // Only a list that differs replaces the value.
                        arguments.Value = copySdkItems;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown while parsing, such as a failed cast or conversion, is
                    // reported through DbC.Fail.
                    DbC.Fail(this, "Failed to parse menu items list attribute.", ex);
                }
            }
		}

        /// <summary>
        /// Submits the last native array again through SetValueInternal, so the static-text rows
        /// can be rebuilt from the cached labels.
        /// </summary>
        private void OnStaticTextItemObserverValueChanged(object sender, EventArgs e)
        {
            if (_LastNativeValue != null)
            {
                SetValueInternal(_LastNativeValue);
            }
        }

        /// <summary>
        /// Builds a label observer on the HELP attribute of the SDK object named by staticTextId,
        /// starting from an empty string. The caller subscribes to it and enables it.
        /// </summary>
        private EddLabelObserver CreateStaticTextObserver(string staticTextId, EddAccessType accessType)
        {
            SdkLayer.SdkObjectObserver objectObserver = _ObserverManager.GetSdkObjectObserver(staticTextId, accessType);
            ISDKObserver attributeObserver = _ObserverManager.GetSdkAttributeObserver(objectObserver, enumSDKStdAttributeObserver.HELP_IND);
            SdkObserver guiObserver = new SdkObserver(this._ObserverManager, enumSDKStdAttributeObserver.HELP_IND, attributeObserver, String.Empty, _ObserverManager.SynchronizeInvokeProvider);
            return new EddLabelObserver(guiObserver);
        }
        #endregion Private Methods
    }
}
