/*
 * Answers host requests for labels, descriptions, enumeration texts and menu contents in two ways.
 * Fixed scope tables map a request name to a bracketed placeholder, which is then translated
 * through the DTM module's Dict. Otherwise the device driver resolves the name to an object id,
 * the object to an attribute id, and reads that attribute for the online or offline data set.
 * Driver lookups only work once DeviceDriver has been set, and Release clears it again; after
 * that, driver-backed requests give null or an empty menu.
 */
using System;
using Types;
using DeviceDriverAccess;

namespace DDFDTFrameWork
{
	/// <summary>
	/// State lives only in the two fields below: the driver reference, which callers can swap or
	/// clear at any time through DeviceDriver or Release, and the DTM module used to translate
	/// placeholders.
	/// </summary>
	public class CHostResource : CWGenericBase.ICompResource
	{
		/// <summary>
		/// Scopes recognised by GetResourceLabel. A name missing from the matching table does not
		/// end the lookup; it falls through to the device-driver search under the same object name.
		/// </summary>
		internal const string _cstrScopeDTMFunctions = "__DTMFunctions";
		internal const string _cstrScopeCommon = "__Common";

		// Web-Client-Kommunikation
		private const string _cstrScopeExportModule = "CommunicationMenu";
		/// <summary>
		/// GetMenuElements returns its fixed two-row menu only when both this module name and this
		/// menu name match exactly; any other pair is resolved through the device driver.
		/// </summary>
		private const string _cstrScopeExportMenu = "__DDC_ADDONS.0.DDC_MENU_TOP"; // menu_ddc_addons
		
		// Strings zur Menübehandlung
		internal const string _cstrRootMenu = "root_menu";
		internal const string _cstrOfflineRootMenu = "root_menu";
		internal const string _cstrRootMenuObserve = "process_variables";
		internal const string _cstrRootMenuDiagnosis = "diag_service";
		internal const string _cstrRootMenuStatus = "status_display";

		// parallel Methods for HARTv6 and HARTv7
		internal const string _cstrRootMenuHART7 = "device_root_menu";
		internal const string _cstrOfflineRootMenuHART7 = "offline_root_menu";
		internal const string _cstrRootMenuObserveHART7 = "process_variables_root_menu";
		internal const string _cstrRootMenuDiagnosisHART7 = "diagnostic_root_menu";

		/// <summary>
		/// Request names accepted in the __DTMFunctions scope; each selects one bracketed
		/// placeholder below, and Dict turns that placeholder into the returned text.
		/// </summary>
		internal const string _cstrLabelFunctionOnline = "LabelFunctionOnline";
		internal const string _cstrLabelFunctionOffline = "LabelFunctionOffline";
		internal const string _cstrLabelFunctionObserve = "LabelFunctionObserve";
		internal const string _cstrLabelFunctionDiagnosis = "LabelFunctionDiagnosis";
		internal const string _cstrLabelFunctionStatus = "LabelFunctionStatus";
		internal const string _cstrLabelFunctionAboutDefault = "LabelFunctionAboutDefault";
		internal const string _cstrLabelFunctionAboutHelp = "LabelFunctionAboutHelp";
		internal const string _cstrLabelFunctionPrintOfflineParam = "LabelFunctionPrintOfflineParam";
		internal const string _cstrLabelFunctionPrintOnlineParam = "LabelFunctionPrintOnlineParam";

		internal const string _cstrLabelProgressBarPrintMessage = "LabelProgressBarPrintMessage";
		internal const string _cstrLabelInstantiationNotLicensedMsg = "LabelInstantiationNotLicensedMsg";

		// LicenseManager
		private const string _cstrLicenseStatusDefault = "[DTM-not-qualified-for-this-environment]";
		/// <summary>
		/// Placeholders returned after Dict for GLOBAL license requests; the object names that
		/// select them are string literals inside GetResourceLabel, except the not-licensed
		/// message, which uses the label constant.
		/// </summary>
		private const string _cstrLicenseStatusTest = "[Test-DTM]";
		private const string _cstrLicenseStatusOnline = "[Online-License]";
		private const string _cstrLicenseStatusEvaluationFormat = "[Evaluation-Version-days-remaining-format]";
		private const string _cstrLicenseStatusEvaluationExpired = "[Evaluation-Version-expired]";
		internal const string _cstrInstantiationNotLicensedMsg = "[Dtm-not-licensed]";

		// General functions of the device DTM.
		private const string _cstrFunctionOnline = "[Function-Online-Label]";
		private const string _cstrFunctionOffline = "[Function-Offline-Label]";
		private const string _cstrFunctionObserve = "[Function-Observe-Label]";
		private const string _cstrFunctionDiagnosis = "[Function-Diagnosis-Label]";
		internal const string _cstrFunctionStatus = "[Function-Status-Label]";
		internal const string _cstrHelpFunctionStatus = "[Function-Status-Help]";

		// Information functions
		internal const string _cstrFunctionAboutDefault = "[About-Function-Name]";
		internal const string _cstrFunctionAboutHelp = "[About-Function-Help]";

		// Function for the print module
		private const string _cstrFunctionPrintOfflineParam = "[Function-PrintOffline-Label]";
		private const string _cstrFunctionPrintOnlineParam = "[Function-PrintOnline-Label]";

		// Gemeinsame Texte
		internal const string _cstrProgressBarPrintMessage = "[ProgressBar-Print-Message]";

		// FatalError constants
		internal const string _cstrFatalExceptionTitel = "iDTM HART fatal exception";
		/// <summary>
		/// Shown in a message box by the online documentation job when its upload work item throws.
		/// </summary>
		internal const string _cstrFatalExceptionMessage = "The iDTM HART is not working anymore. Please restart the iDTM.";

		// Variable von IntelligentHART
		private const string _cstrVarTouchModeEnabled = "__DDC_TouchModeEnabled";

		#region members

		#region CompResource
		/// <summary>
		/// Null until a caller assigns DeviceDriver; every driver-backed method checks it first and
		/// skips the driver lookup while it is null.
		/// </summary>
		private IDeviceDriver _DeviceDriver = null;
		/// <summary>
		/// Set once in the constructor and used only for Dict; if it is null, any table hit in
		/// GetResourceLabel throws NullReferenceException.
		/// </summary>
		private CWGenericBase.CWBaseDTM _dtmModule;
		#endregion

		#endregion

		/// <summary>
		/// No validation: assigning null has the same effect as Release.
		/// </summary>
		public IDeviceDriver DeviceDriver { get => _DeviceDriver; set => _DeviceDriver = value; }

		public CHostResource(CWGenericBase.CWBaseDTM dtmModule) =>
			_dtmModule = dtmModule;

		/// <summary>
		/// CHostResource.Release
		/// </summary>
		public void Release() =>
			_DeviceDriver = null;

		#region Implementation of interface ICompResource

		/// <summary>
		/// GetResourceLabel retrieves the value from specific resource table specified by strScope and strObjectName.
		/// </summary>
		/// <param name="strScope"></param>
		/// <param name="strObjectName"></param>
		/// <returns></returns>

		public string GetResourceLabel(string strScope, string strObjectName, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			// Null means not found yet; each stage below only returns early when it has set a
			// value.
			string strResourceLabel = null;
			// Any data set other than dsOffline, including values added to the enum later, reads
			// online values.
			Types.eOnOfflineIdx nActual = (dataset == ZenbeFen.BaseDefinitions.DATASET.dsOffline) ? eOnOfflineIdx.eIndexOffline : eOnOfflineIdx.eIndexOnline;

			// Bis alle Resourcen benutzt werden, wenn beim Start des iDTM_HART (ganz am Anfang) aufrufen
			// muss "GLOBAL" benutzt werden. Daher auch das fehlen der default Klausel verstehen.
			// jedoch keine note benutzen, da dort noch alles im Aufbau ist

			#region GLOBAL SCOPE
			// Aufruf von troglobale Resourcen
			if (strScope == "GLOBAL")
			{
				// Bei switch kann es wegen der Default Klausel zu Problemen mit der for-Schleife in versch. Stellen kommen
				// Statt switch(Enum) durch if ersetzt

				#region LicenseStatus-Strings
				// LicenseStatus
				if (strObjectName == "__ONLINE_LICENSE_STATUS_LABEL")
				{
					strResourceLabel = _cstrLicenseStatusOnline;
				}
				else if (strObjectName == "__TEST_LICENSE_STATUS_LABEL")
				{
					strResourceLabel = _cstrLicenseStatusTest;
				}
				else if (strObjectName == "__EVALUATION_LICENSE_STATUS_LABEL_FORMAT")
				{
					strResourceLabel = _cstrLicenseStatusEvaluationFormat;
				}
				else if (strObjectName == "__EVALUATION_LICENSE_EXPIRED_STATUS_LABEL")
				{
					strResourceLabel = _cstrLicenseStatusEvaluationExpired;
				}
				else if (strObjectName == "__DEFAULT_LICENSE_STATUS_LABEL")
				{
					strResourceLabel = _cstrLicenseStatusDefault;
				}
				else if (strObjectName == _cstrLabelInstantiationNotLicensedMsg)
				{
					strResourceLabel = _cstrInstantiationNotLicensedMsg;
				}

				// A GLOBAL name not in the list leaves the label null; GLOBAL matches neither
				// later scope, so the request ends in the driver lookup.
				if (strResourceLabel != null)
				{
					// Table results are translated, e.g. "__TEST_LICENSE_STATUS_LABEL" returns
					// Dict("[Test-DTM]") rather than the bracketed key.
					strResourceLabel = _dtmModule.Dict(strResourceLabel);
					return strResourceLabel;
				}
				#endregion
			}
			#endregion

			#region DTM_FUNCTIONS SCOPE
			#endregion

			if (strScope == _cstrScopeDTMFunctions)
			{
				#region DTMFunctions-Strings
				// No default branch: an unknown name keeps the label null and continues to the
				// driver lookup instead of returning.
				switch (strObjectName)
				{
					#region General Functions of device DTM.
					case _cstrLabelFunctionOnline:
						{
							strResourceLabel = _cstrFunctionOnline;
							break;
						}
					case _cstrLabelFunctionOffline:
						{
							strResourceLabel = _cstrFunctionOffline;
							break;
						}
					case _cstrLabelFunctionObserve:
						{
							strResourceLabel = _cstrFunctionObserve;
							break;
						}
					case _cstrLabelFunctionDiagnosis:
						{
							strResourceLabel = _cstrFunctionDiagnosis;
							break;
						}
					case _cstrLabelFunctionStatus:
						{
							strResourceLabel = _cstrFunctionStatus;
							break;
						}
					#endregion

					#region Information functions
					case _cstrLabelFunctionAboutDefault:
						{
							strResourceLabel = _cstrFunctionAboutDefault;
							break;
						}
					case _cstrLabelFunctionAboutHelp:
						{
							strResourceLabel = _cstrFunctionAboutHelp;
							break;
						}
					#endregion

					#region Function for the print module
					case _cstrLabelFunctionPrintOfflineParam:
						{
							strResourceLabel = _cstrFunctionPrintOfflineParam;
							break;
						}
					case _cstrLabelFunctionPrintOnlineParam:
						{
							strResourceLabel = _cstrFunctionPrintOnlineParam;
							break;
						}
					#endregion
				}

				if (strResourceLabel != null)
				{
					strResourceLabel = _dtmModule.Dict(strResourceLabel);
					return strResourceLabel;
				}
				#endregion
			}

			#region COMMON SCOPE
			// Only the print progress message is known here; other names fall through like the
			// scopes above.
			if (strScope == _cstrScopeCommon)
			{
				#region Gemeinsame Texte
				switch (strObjectName)
				{
					case _cstrLabelProgressBarPrintMessage:
						{
							strResourceLabel = _cstrProgressBarPrintMessage;
							break;
						}
				}

				if (strResourceLabel != null)
				{
					strResourceLabel = _dtmModule.Dict(strResourceLabel);
					return strResourceLabel;
				}
				#endregion
			}
			#endregion

			#region Device-Driver sprachunabhängige Variablen
			// Reached for any scope, including ones handled by no table; strScope plays no part in
			// the driver search.
			if (_DeviceDriver != null)
			{
				// An id of 0 means the driver does not know the name, and the label stays null.
				short tlo_id = _DeviceDriver.GetTLOId(strObjectName);
				if (tlo_id != 0)
				{
					int attr_id = 0;
					// Each object kind stores its label at a different attribute index, so the
					// kind picks the index enum; any other kind leaves attr_id at 0 and the method
					// returns null.
					switch (_DeviceDriver.GetTLOKind(tlo_id))
					{
						case Types.eTLOKind.ekParameter:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eParamAttrIndex.paiLabel);
							break;

						case Types.eTLOKind.ekMenu:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eMenuAttrIndex.maiLabel);
							break;

						case Types.eTLOKind.ekMethod:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eMethAttrIndex.meaiLabel);
							break;

						case Types.eTLOKind.ekGroup:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eGroupAttrIndex.gaiLabel);
							break;
					}

					if (attr_id != 0)
					{
						tAttributeFlags af;
						tParamFlags pf;
						// Reads the label for the chosen data set; the two flag outputs are not
						// used.
						IAttributeValueBase AttributeValue = _DeviceDriver.TriggerObserve(attr_id, nActual, out af, out pf);

						if (AttributeValue != null)
						{
							// A label may come back as a plain string value or as a string-id
							// value; any other type leaves the result null. Driver texts are
							// returned as they are, without Dict.
							if (AttributeValue is IParamValueString)
							{
								IParamValueString s = (IParamValueString)AttributeValue;
								strResourceLabel = s.GetValueString();
							}
							else if (AttributeValue is IAttrValueStringId)
							{
								var v = AttributeValue as Types.IAttrValueStringId;

								strResourceLabel = v.GetValue();
							}
						}
					}
				}
			}
			#endregion

			// Null, not an empty string, when neither a table nor the driver supplied a label.
			return strResourceLabel;
		}

		internal enum Function
		{
			Online,
			Offline,
			Observe,
			Diagnosis
		};

		/// <summary>
		/// GetEnumItems retrieves the value from a list resource table specified by strScope and strObjectName.
		/// </summary>
		/// <returns></returns>
		public int[] GetEnumItems(string strObjectName, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			// Callers receive null whatever name or data set they pass.
			return null;
		}

		public string GetPrintModuleReference(int FunctionID, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			// An empty string for every function id and data set.
			return String.Empty;
		}

		/// <summary>
		/// CHostResource.GetMenuElements
		/// </summary>
		/// <param name="strModule"></param>
		/// <param name="strMenuName"></param>
		/// <returns></returns>
		public string[,] GetMenuElements(string strModule, string strMenuName, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			string[,] arrRowCol = null;
			Types.eOnOfflineIdx nActual = (dataset == ZenbeFen.BaseDefinitions.DATASET.dsOffline) ? eOnOfflineIdx.eIndexOffline : eOnOfflineIdx.eIndexOnline;

			// den speziellen DDC_MENU_TOP auswerten
			if ((strModule == CHostResource._cstrScopeExportModule) && (strMenuName == CHostResource._cstrScopeExportMenu))
			{
				// Arraygröße definieren
				arrRowCol = new string[2, 3];

				// Each row holds a name, a kind tag and the same name again; both fixed rows are
				// variables.
				arrRowCol[0, 0] = "__DDC__BUS_ADDRESS";
				arrRowCol[0, 1] = "VAR";
				arrRowCol[0, 2] = "__DDC__BUS_ADDRESS";
				arrRowCol[1, 0] = "__DDC__TAG";
				arrRowCol[1, 1] = "VAR";
				arrRowCol[1, 2] = "__DDC__TAG";
			}
			// je nach Ort des Aufrufs die StdMenues auswerten
			else
			{
				// An empty three-column array rather than null, so callers get zero rows when the
				// driver is missing, the name is unknown or not a menu, or the menu has no items.
				arrRowCol = new string[0, 3];

				#region Device-Driver sprachunabhängige Variablen
				if (_DeviceDriver != null)
				{
					short tlo_id = _DeviceDriver.GetTLOId(strMenuName);

					// Only menu objects are expanded; a name that resolves to a parameter, method
					// or group yields zero rows.
					if (tlo_id != 0 && _DeviceDriver.GetTLOKind(tlo_id) == Types.eTLOKind.ekMenu)
					{
						CWGenericBase.Helper.GetValueHelper smh = new CWGenericBase.Helper.GetValueHelper();

						// The helper fetches the menu's item list for the chosen data set; both
						// flag outputs are ignored.
						IAttributeValueBase AttributeValue = smh.AcquireAttributeValue(_DeviceDriver, tlo_id,
							(short)Types.eMenuAttrIndex.maiItems, nActual, out tAttributeFlags type, out tParamFlags _);

						if (AttributeValue != null)
						{
							// Direct cast: an items attribute of another value type throws
							// InvalidCastException instead of giving an empty result.
							IAttrValueMenuItems sml = (IAttrValueMenuItems)AttributeValue;

							if (sml != null && sml.GetItemCount() > 0)
							{
								// The first pass counts rows so the array can be sized exactly. An
								// item counts only when its flags include IF_ViewRead and its kind
								// is one of the four kinds written below.
								ushort ContainsVariableCount = 0;
								for (ushort i = 0; i < sml.GetItemCount(); i++)
								{
									Types.tListItemFlags iflags = sml.GetItem_Flags(i, _DeviceDriver, nActual);
									Types.eTLOKind ElementKind = sml.GetItemAttribute_Kind(i);

									if ((iflags & Types.tListItemFlags.IF_ViewRead) > 0)
									{
                                        if (ElementKind == Types.eTLOKind.ekParameter || ElementKind == Types.eTLOKind.ekMenu || ElementKind == Types.eTLOKind.ekMethod || ElementKind == Types.eTLOKind.ekGroup)
                                        {
											ContainsVariableCount++;
										}
									}
								}

								// The second pass fills rows in item order, with j as the next
								// free row. It applies the same view-read and kind tests, so j
								// ends equal to the count. Example: a readable parameter, an
								// unreadable method and a readable menu give two rows, [p, VAR, p]
								// and [m, MENU, m].
								arrRowCol = new string[ContainsVariableCount, 3];
								if (ContainsVariableCount > 0)
								{
									ushort j = 0;
									for (ushort i = 0; i < sml.GetItemCount(); i++)
									{
										Types.eTLOKind ElementKind = sml.GetItemAttribute_Kind(i);
										// Undefined items are skipped before their flags are read;
										// the count pass excluded them through its kind test as
										// well.
										if (ElementKind != Types.eTLOKind.ekUndefined)
										{
											Types.tListItemFlags iflags = sml.GetItem_Flags(i, _DeviceDriver, nActual);
											if ((iflags & Types.tListItemFlags.IF_ViewRead) > 0)
											{
												// The kind decides the tag in column 1 (VAR, MENU,
												// MET or GRID); columns 0 and 2 both receive the
												// item name.
												switch (ElementKind)
												{
													case Types.eTLOKind.ekParameter:
														arrRowCol[j, 0] = sml.GetItemAttribute_Name(i);
														arrRowCol[j, 1] = "VAR";
														arrRowCol[j, 2] = sml.GetItemAttribute_Name(i);
														j = (ushort)(j + 1);
														break;
													case Types.eTLOKind.ekMenu:
														arrRowCol[j, 0] = sml.GetItemAttribute_Name(i);
														arrRowCol[j, 1] = "MENU";
														arrRowCol[j, 2] = sml.GetItemAttribute_Name(i);
														j = (ushort)(j + 1);
														break;
													case Types.eTLOKind.ekMethod:
														arrRowCol[j, 0] = sml.GetItemAttribute_Name(i);
														arrRowCol[j, 1] = "MET";
														arrRowCol[j, 2] = sml.GetItemAttribute_Name(i);
														j = (ushort)(j + 1);
														break;
													case Types.eTLOKind.ekGroup:
														arrRowCol[j, 0] = sml.GetItemAttribute_Name(i);
														arrRowCol[j, 1] = "GRID";
														arrRowCol[j, 2] = sml.GetItemAttribute_Name(i);
														j = (ushort)(j + 1);
														break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				#endregion
			}

			return arrRowCol;
		}

		/// <summary>
		/// GetResourceDescription retrieves the value from specific resource table specified by strScope and strObjectName.
		/// </summary>
		/// <param name="strScope"></param>
		/// <param name="strObjectName"></param>
		/// <returns></returns>
		public string GetResourceDescription(string strScope, string strObjectName, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			string strResourceLabel = null;
			Types.eOnOfflineIdx nActual = (dataset == ZenbeFen.BaseDefinitions.DATASET.dsOffline) ? eOnOfflineIdx.eIndexOffline : eOnOfflineIdx.eIndexOnline;
			#region DTM Beschreibung-Strings
			#endregion

			#region Device-Driver sprachunabhängige Variablen
			// Follows the same name, object and attribute path as GetResourceLabel but with the
			// description indexes. Scope is ignored, and no table answers here, so a missing
			// driver always gives null.
			if (_DeviceDriver != null)
			{
				short tlo_id = _DeviceDriver.GetTLOId(strObjectName);
				if (tlo_id != 0)
				{
					int attr_id = 0;
					switch (_DeviceDriver.GetTLOKind(tlo_id))
					{
						case Types.eTLOKind.ekParameter:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eParamAttrIndex.paiDescription);
							break;

						case Types.eTLOKind.ekMenu:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eMenuAttrIndex.maiDescription);
							break;

						case Types.eTLOKind.ekMethod:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eMethAttrIndex.meaiDescription);
							break;

						case Types.eTLOKind.ekGroup:
							attr_id = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eGroupAttrIndex.gaiDescription);
							break;
					}

					if (attr_id != 0)
					{
						tAttributeFlags af;
						tParamFlags pf;
						IAttributeValueBase AttributeValue =
							_DeviceDriver.TriggerObserve(attr_id, nActual, out af, out pf);

						// Only plain string values are accepted; unlike the label lookup, a
						// string-id value gives null.
						if (AttributeValue != null && AttributeValue is IParamValueString)
						{
							IParamValueString s = (IParamValueString)AttributeValue;
							strResourceLabel = s.GetValueString();
						}
					}
				}
			}
			#endregion

			return strResourceLabel;
		}

		/// <summary>
		/// GetRootMenus
		/// </summary>
		/// <param name="strRootMenu"></param>
		/// <param name="dataset"></param>
		/// <returns></returns>
		public string[] GetRootMenus(string strRootMenu, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			// Echoes the given name as a one-element array; the data set has no effect, and a null
			// name gives an array holding null.
			string[] strRootMenus = new string[1];

			strRootMenus[0] = strRootMenu;

			return strRootMenus;
		}

		/// <summary>
		/// GetResourceEnumItem retrieves the label value from specific resource enumeration specified by strScope and strObjectName.
		/// </summary>
		/// <param name="strScope"></param>
		/// <param name="strObjectName"></param>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public string GetResourceEnumItem(string strScope, string strObjectName, uint iIndex, ZenbeFen.BaseDefinitions.DATASET dataset)
		{
			string EnumLabel = null;
			Types.eOnOfflineIdx nActual = (dataset == ZenbeFen.BaseDefinitions.DATASET.dsOffline) ? eOnOfflineIdx.eIndexOffline : eOnOfflineIdx.eIndexOnline;
			if (_DeviceDriver != null)
			{
				short tlo_id = _DeviceDriver.GetTLOId(strObjectName);

				if (tlo_id != 0)
				{
					int eElemId = 0;

					// Only parameters carry enumeration elements; any other kind returns null.
					if (_DeviceDriver.GetTLOKind(tlo_id) == Types.eTLOKind.ekParameter)
					{
						eElemId = _DeviceDriver.GetTLOAttributeId(tlo_id, (short)Types.eVarAttrIndex.viParamElements);

						if (eElemId != 0)
						{
							Types.tAttributeFlags af;
							Types.tParamFlags pf;
							IAttributeValueBase AttributeValue = _DeviceDriver.TriggerObserve(eElemId, nActual,
								out af, out pf);

							if (AttributeValue != null && AttributeValue is IAttrValueEnumList)
							{
								IAttrValueEnumList eml = (IAttrValueEnumList)AttributeValue;

								// Linear search on item values, not positions: for values 0, 5 and
								// 10, an iIndex of 5 selects the second item.
								for (ushort i = 0; i < eml.GetItemCount(); ++i)
								{
									if (eml.GetItem_Value(i) == iIndex)
									{
										// The item label is an attribute id that has to be read
										// through the driver for the same data set; only a
										// string-id value yields text.
										IAttributeValueBase LabelValue = _DeviceDriver.TriggerObserve(eml.GetItem_Label(i), nActual,
											out af, out pf);

										if (LabelValue != null && LabelValue is IAttrValueStringId)
										{
											IAttrValueStringId sid = (IAttrValueStringId)LabelValue;
											EnumLabel = sid.GetValue();
										}
										// Stops at the first matching value even if its label
										// could not be read, so a later item with the same value
										// is never tried and the result stays null.
										break;
									}
								}
							}
						}
					}
				}
			}

			// Null when the driver is missing, the name is unknown or not a parameter, there is no
			// element list, or no item has the requested value.
			return EnumLabel;
		}
		#endregion
	}
}
