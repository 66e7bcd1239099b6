/*
 * Hosts a small status strip as a COM-visible module. Once the device is online, it attaches seven
 * read observers to two configured device objects. It caches their validity, availability, value
 * and label list, and pushes the result into the inner NE107Control. Initialize reads the object
 * names and the menu path from an XML file before any observer can exist, because both attach
 * paths need the manager that Initialize sets. Connection changes and observer updates all go
 * through the same two display helpers, which draw only when the cached flags say the data is
 * usable; a click sends a navigation request to the hosting GUI learned from an incoming
 * notification.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using SDKTYPELIBLib;
using SDKModule.NE107Control.Configuration;
using SDKTYPELIBLib.Extension.InterModuleCommunication;
using SDKTYPELIBLib.Extension.InterModuleCommunication.CommonMessages;
using SDKModule.NE107Control.UserControl;
using IMC = SDKTYPELIBLib.Extension.InterModuleCommunication;

namespace SDKModule.NE107Control
{
	/// <summary>
	/// The Guid and ProgId attributes take their values from the constants below, so changing
	/// either changes the COM identity under which hosts create this module.
	/// </summary>
	[Guid(ClassId), ComVisible(true), ProgId(ProgId)]
	public class NE107ControlMain : System.Windows.Forms.UserControl,ISDKModule,ISDKInteractionMessageReceiver
	{
		#region Member Fields
		public const string ProgId = "iDTM.HART.SDKModule.NE107CONTROL";
		public const string ClassId = "C147001C-6DE4-4711-9CDC-CE9A5FA49667";

		/// <summary>
		/// Set in Initialize and cleared in Disconnect; both observer attach paths test it for
		/// null, so OnConnectionStatusChange attaches nothing before Initialize has run.
		/// </summary>
		private ISDKManager _SDKManager;
		private string _ModuleId;
		/// <summary>
		/// Last classification value seen, kept even while invalid or unavailable so it can be
		/// shown as soon as both category flags turn true.
		/// </summary>
		enNE107Classification _NE107Category;
		/// <summary>
		/// Last indicator value; widened to UInt64, it is the key into the label and help tables.
		/// </summary>
		UInt32 _NE107HighestIndicatorValue;
		enumSDKConnectionState _OnlineState;
		SDKObserverIO _NE107CategoryValueObserver;
		SDKObserverIO _NE107CategoryValidityObserver;
		SDKObserverIO _NE107CategoryAvailabilityObserver;
		SDKObserverIO _NE107IndicatorValueObserver;
		SDKObserverIO _NE107IndicatorValidityObserver;
		SDKObserverIO _NE107IndicatorAvailabilityObserver;
		SDKObserverIO _NE107LabelObserver;
		/// <summary>
		/// True until the observers are attached the first time and never set back to true in this
		/// class, so the observers are attached at most once per instance.
		/// </summary>
		bool _FirstStartup;
		/// <summary>
		/// These four flags gate drawing: the indicator text needs the two indicator flags and the
		/// image needs the two category flags; all start false so nothing is drawn before the
		/// device reports them.
		/// </summary>
		bool _IndicatorValid;
		bool _IndicatorAvailable;
		bool _CategoryValid;
		bool _CategoryAvailable;
		private NE107Control.UserControl.NE107Control nE107Control1;
		/// <summary>
		/// Maps an indicator key from column 0 of the label list to its label text; null until the
		/// first label list arrives and again after Disconnect.
		/// </summary>
		Hashtable _IndicatorLabels;
		/// <summary>
		/// Same keys as the label table, mapped to the help text used as tooltip.
		/// </summary>
		Hashtable _IndicatorHelp;
		readonly Color _cBackgroundColor = Color.White;

        /// <summary>
        /// Created in Initialize; carries both the incoming messages handed on by ReceiveMessage
        /// and the outgoing navigation request.
        /// </summary>
        private IMC.SDKInteractionController _SdkInteractionController;
		/// <summary>
		/// Module id of the hosting GUI, taken from the sender of a HostingGuiNotification; stays
		/// null until one arrives.
		/// </summary>
		private string _HostingGuiSdkModuleID;

		/// <summary>
		/// Appended to the device type's DataPath, hence the leading backslash.
		/// </summary>
		private readonly string _sConfigurationFilePath = "\\NE107Control.xml";
		// Default values which can be overrided in the config file
		private string nE107IconTLO = "NE107_status";
		/// <summary>
		/// Object whose validity, value, availability and list drive the indicator text and help.
		/// </summary>
		private string nE107TextTLO = "NE107_status";
		/// <summary>
		/// Menu path sent in the navigation request when the strip is clicked.
		/// </summary>
		private string nE107MenuJumpTLO = @"menu_service/menu_status";

	    private DeviceTypeInformation _deviceTypeInformation;
		#endregion

		#region Construction
		/// <summary>
		/// Starts offline with the classification Unknown and all four data flags false, so nothing
		/// is drawn until the device reports.
		/// </summary>
		public NE107ControlMain()
		{
			_IndicatorLabels = null;
			_IndicatorHelp = null;
			_NE107Category = enNE107Classification.Unknown;
			_OnlineState = enumSDKConnectionState.SDKNotConnected;
			_FirstStartup = true;
			_IndicatorValid = false;
			_IndicatorAvailable = false;
			_CategoryValid = false;
			_CategoryAvailable = false;

			SuspendLayout();
			InitializeComponent();
			ResumeLayout(false);
		}
		#endregion

		#region ISDKModule member
		/// <summary>
		/// The manager and module id must be stored before the configuration is read, and the
		/// configuration must be read before observers are attached, because the observers are
		/// created against the object names it may override.
		/// </summary>
		public void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
		{
			_SDKManager = pSDKManager;
			_ModuleId = moduleID;
		    _deviceTypeInformation = new DeviceTypeInformation(_SDKManager.DDInformation);
			ReadConfiguration(_deviceTypeInformation);
			// attach observers only if device is currently online
			if (_FirstStartup && _OnlineState == enumSDKConnectionState.SDKOnline && _SDKManager != null)
			{
				// Covers the case where OnConnectionStatusChange reported online before Initialize
				// ran; clearing the flag stops the other path from attaching again.
				_InitiateObserver();
				_FirstStartup = false;
			}

			// The cast throws InvalidCastException if the manager does not also implement
			// ISDKInteractionMessageMediator.
			_SdkInteractionController = new SDKInteractionController(moduleID, (ISDKInteractionMessageMediator)pSDKManager);
		}

		//---------------------------------------------------
		public void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
		{
			_OnlineState = iStatus;
			// The state is handed to the control first, because its setters ignore text and image
			// while offline and going offline blanks them; the two calls after it then redraw the
			// cached data when the state is online.
			nE107Control1.ConnectionState = iStatus;
			_UpdateIndicatorDisplay();
			_UpdateIndicatorImage();
			// attach observers and do first show only if device goes online the 1st time
			if (_FirstStartup && iStatus == enumSDKConnectionState.SDKOnline && _SDKManager != null)
			{
				// Attaches only on the first online transition after Initialize; later transitions
				// only redraw.
				_InitiateObserver();
				_FirstStartup = false;
			}
		}

		//---------------------------------------------------
		public bool OnIdle(int lCount)
		{
			// timer event not supported by this module
			return false;
		}

		//---------------------------------------------------
		public SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
		{
			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.SDKQueryDisconnectCanClose;
		}

		//---------------------------------------------------
		public SDKTYPELIBLib.enumSDKQueryDisconnectResult QueryDisconnect()
		{
			// Observers are unsubscribed and disposed here, before the host disconnects;
			// Disconnect later only drops the references.
			_DetachObserver();
			return SDKTYPELIBLib.enumSDKQueryDisconnectResult.SDKQueryDisconnectCanClose;
		}

		//---------------------------------------------------
		public void Disconnect()
		{
			// Empties and drops the label tables and observer references; with the manager null,
			// neither attach path can run again.
			if (_IndicatorLabels != null)
			{
				_IndicatorLabels.Clear();
			}
			if (_IndicatorHelp != null)
			{
				_IndicatorHelp.Clear();
			}
			_IndicatorLabels = null;
			_IndicatorHelp = null;
			_NE107CategoryValueObserver = null;
			_NE107CategoryValidityObserver = null;
			_NE107CategoryAvailabilityObserver = null;
			_NE107IndicatorValueObserver = null;
			_NE107IndicatorValidityObserver = null;
			_NE107IndicatorAvailabilityObserver = null;
			_NE107LabelObserver = null;
			_SDKManager = null;
		}

		//---------------------------------------------------
		public void LockGUI()
		{
		}

		//---------------------------------------------------
		public void UnlockGUI()
		{
		}

		//---------------------------------------------------
		public void OnLanguageIDChange(string bstrNewLanguageID)
		{
		}

		//---------------------------------------------------
		public bool OnFdtPrint(ref string xmlDocument)
		{
			return false;
		}

		//---------------------------------------------------
		public bool OnPrint(ref object PrintData, int lType)
		{
			return false;
		}

		//---------------------------------------------------
		public object GetPersistentData()
		{
			return null;
		}

		//---------------------------------------------------
		public void SetPersistentData(object varData)
		{
		}

		//---------------------------------------------------
		public object GetModuleKey()
		{
			return null;
		}
		#endregion

		#region Observer helpers
		//---------------------------------------------------
		private void _InitiateObserver()
		{
			// attach observer to most significant NEx7 Classification object
			_NE107CategoryValidityObserver = new SDKObserverIO(_SDKManager, _ModuleId, 0, nE107IconTLO, enumSDKStdAttributeObserver.StdElementValidity, enumSDKAccessType.SDKAccessTypeRead);
			// Each observer gets its own id, 0 to 6, and its handler is subscribed before
			// InitializeObserver, so an update raised during initialization already reaches the
			// handler.
			_NE107CategoryValidityObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107CategoryValidityObserver_OnObserverUpdate);
			_NE107CategoryValidityObserver.InitializeObserver();
			// attach observer to most significant NEx7 Classification object Avalibility
			_NE107CategoryAvailabilityObserver = new SDKObserverIO(_SDKManager, _ModuleId, 1, nE107IconTLO, enumSDKStdAttributeObserver.StdElementAvailability, enumSDKAccessType.SDKAccessTypeRead);
			_NE107CategoryAvailabilityObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107CategoryAvailabilityObserver_OnObserverUpdate);
			_NE107CategoryAvailabilityObserver.InitializeObserver();
			// attach observer to Value of most significant NEx7 Classification object 
			_NE107CategoryValueObserver = new SDKObserverIO(_SDKManager, _ModuleId, 2, nE107IconTLO, enumSDKStdAttributeObserver.StdElementValue, enumSDKAccessType.SDKAccessTypeRead);
			_NE107CategoryValueObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107CategoryValueObserver_OnObserverUpdate);
			_NE107CategoryValueObserver.InitializeObserver();

			// attach observers to most significant NE107 Indicator text object
			_NE107IndicatorValidityObserver = new SDKObserverIO(_SDKManager, _ModuleId, 3, nE107TextTLO, enumSDKStdAttributeObserver.StdElementValidity, enumSDKAccessType.SDKAccessTypeRead);
			_NE107IndicatorValidityObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107IndicatorValidityObserver_OnObserverUpdate);
			_NE107IndicatorValidityObserver.InitializeObserver();
			// attach observer to Value of most significant NE107 Indicator text 
			_NE107IndicatorValueObserver = new SDKObserverIO(_SDKManager, _ModuleId, 4, nE107TextTLO, enumSDKStdAttributeObserver.StdElementValue, enumSDKAccessType.SDKAccessTypeRead);
			_NE107IndicatorValueObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107IndicatorValueObserver_OnObserverUpdate);
			_NE107IndicatorValueObserver.InitializeObserver();
			// attach observer on availability of most significant NEx7 indicator 
			_NE107IndicatorAvailabilityObserver = new SDKObserverIO(_SDKManager, _ModuleId, 5, nE107TextTLO, enumSDKStdAttributeObserver.StdElementAvailability, enumSDKAccessType.SDKAccessTypeRead);
			_NE107IndicatorAvailabilityObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107IndicatorAvailabilityObserver_OnObserverUpdate);
			_NE107IndicatorAvailabilityObserver.InitializeObserver();
			// attach observer to Index of most significant NEx7 Indicator 
			_NE107LabelObserver = new SDKObserverIO(_SDKManager, _ModuleId, 6, nE107TextTLO, enumSDKStdAttributeObserver.StdElementList, enumSDKAccessType.SDKAccessTypeRead);
			// The list attribute of the text object supplies the key, label and help rows that
			// _UpdateIndicatorDisplay looks up.
			_NE107LabelObserver.OnObserverUpdate += new SDKObserverIO.ObserverUpdateHandle(_NE107LabelObserver_OnObserverUpdate);
			_NE107LabelObserver.InitializeObserver();
		}

		//---------------------------------------------------
		private void _DetachObserver()
		{
			if (_NE107CategoryAvailabilityObserver != null)
			{
				// Removing a freshly built delegate works because delegates compare equal when
				// they wrap the same method on the same instance; the null checks let this run
				// even if the device was never online.
				_NE107CategoryAvailabilityObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107CategoryAvailabilityObserver_OnObserverUpdate);
				_NE107CategoryAvailabilityObserver.Dispose();
			}
			if (_NE107CategoryValidityObserver != null)
			{
				_NE107CategoryValidityObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107CategoryValidityObserver_OnObserverUpdate);
				_NE107CategoryValidityObserver.Dispose();
			}
			if (_NE107CategoryValueObserver != null)
			{
				_NE107CategoryValueObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107CategoryValueObserver_OnObserverUpdate);
				_NE107CategoryValueObserver.Dispose();
			}
			if (_NE107IndicatorAvailabilityObserver != null)
			{
				_NE107IndicatorAvailabilityObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107IndicatorAvailabilityObserver_OnObserverUpdate);
				_NE107IndicatorAvailabilityObserver.Dispose();
			}
			if (_NE107IndicatorValidityObserver != null)
			{
				_NE107IndicatorValidityObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107IndicatorValidityObserver_OnObserverUpdate);
				_NE107IndicatorValidityObserver.Dispose();
			}
			if (_NE107IndicatorValueObserver != null)
			{
				_NE107IndicatorValueObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107IndicatorValueObserver_OnObserverUpdate);
				_NE107IndicatorValueObserver.Dispose();
			}
			if (_NE107LabelObserver != null)
			{
				_NE107LabelObserver.OnObserverUpdate -= new SDKObserverIO.ObserverUpdateHandle(_NE107LabelObserver_OnObserverUpdate);
				_NE107LabelObserver.Dispose();
			}
		}

		//---------------------------------------------------
		private void _NE107CategoryValueObserver_OnObserverUpdate(object varNewValue)
		{
			// Unboxing requires the boxed value to be exactly UInt32, and any other numeric type
			// throws InvalidCastException; the value is cached unconditionally and drawn only when
			// availability and validity are both true.
			_NE107Category = (enNE107Classification)(UInt32)varNewValue;
			if (_CategoryAvailable && _CategoryValid)
			{
				nE107Control1.NE107Classification = _NE107Category;
			}
		}

		//---------------------------------------------------
		private void _NE107CategoryValidityObserver_OnObserverUpdate(object varNewValue)
		{
			// The three category handlers share the same gate, so whichever of value, validity and
			// availability arrives last draws the image; for example, a value arriving while
			// validity is still false is kept and shown when validity turns true.
			_CategoryValid = (bool)varNewValue;
			if (_CategoryAvailable && _CategoryValid)
			{
				nE107Control1.NE107Classification = _NE107Category;
			}
		}

		//---------------------------------------------------
		private void _NE107IndicatorValidityObserver_OnObserverUpdate(object varNewValue)
		{
			_IndicatorValid = (bool)varNewValue;
			_UpdateIndicatorDisplay();
		}

		//---------------------------------------------------
		private void _NE107IndicatorValueObserver_OnObserverUpdate(object varNewValue)
		{
			// Same exact-UInt32 unboxing rule as the category value; the text is redrawn only if
			// the new value has a label.
			_NE107HighestIndicatorValue = (UInt32)varNewValue;
			_UpdateIndicatorDisplay();
		}

		//---------------------------------------------------
		private void _NE107LabelObserver_OnObserverUpdate(object varNewValue)
		{
			// Both tables are rebuilt from scratch on every list update, so keys missing from the
			// new list disappear.
			_IndicatorLabels = new Hashtable();
			_IndicatorHelp = new Hashtable();
			// Each row holds key, label and help in columns 0, 1 and 2; for a duplicate key, only
			// the first row is kept in each table.
			object[,] labelInfo = (object[,])varNewValue;
			for(int i = 0; i< labelInfo.GetLength(0); i++)
			{
				if(!_IndicatorLabels.ContainsKey(labelInfo[i, 0]))
				{
					_IndicatorLabels.Add(labelInfo[i, 0], labelInfo[i, 1]);
				}
				if(!_IndicatorHelp.ContainsKey(labelInfo[i, 0]))
				{
					_IndicatorHelp.Add(labelInfo[i, 0], labelInfo[i, 2]);
				}
			}
			_UpdateIndicatorDisplay();
		}

		//---------------------------------------------------
		private void _NE107CategoryAvailabilityObserver_OnObserverUpdate(object varNewValue)
		{
			_CategoryAvailable = (bool)varNewValue;
			if (_CategoryAvailable && _CategoryValid)
			{
				nE107Control1.NE107Classification = _NE107Category;
			}
		}

		//---------------------------------------------------
		private void _NE107IndicatorAvailabilityObserver_OnObserverUpdate(object varNewValue)
		{
			_IndicatorAvailable = (bool)varNewValue;
			_UpdateIndicatorDisplay();
		}
		#endregion

		/// <summary>
		/// Clicks on the inner control are routed to NE107ControlMain_Click; the inner control also
		/// forwards clicks on its own picture and label there.
		/// </summary>
		private void InitializeComponent()
		{
			this.nE107Control1 = new SDKModule.NE107Control.UserControl.NE107Control();
			this.SuspendLayout();
			// 
			// nE107Control1
			// 
			this.nE107Control1.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.nE107Control1.Appearance.Options.UseBackColor = true;
			this.nE107Control1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nE107Control1.Location = new System.Drawing.Point(0, 0);
			this.nE107Control1.Name = "nE107Control1";
			this.nE107Control1.Size = new System.Drawing.Size(200, 32);
			this.nE107Control1.TabIndex = 0;
			// 
			// NE107ControlMain
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.nE107Control1);
			this.Name = "NE107ControlMain";
			this.Size = new System.Drawing.Size(200, 32);
			this.nE107Control1.Click += new System.EventHandler(this.NE107ControlMain_Click);
			this.ResumeLayout(false);
		}

		//---------------------------------------------------
		private void _UpdateIndicatorDisplay()
		{
			// Draws nothing until availability, validity and a label list are all present.
			if (_IndicatorAvailable && _IndicatorValid && _IndicatorLabels != null)
			{
				// A Hashtable matches a boxed key only by equal type and value, so the list keys
				// must be UInt64: an indicator value of 3 finds the key (UInt64)3 but not (int)3.
				// If no key matches, the previous text stays.
				if (_IndicatorLabels.ContainsKey((UInt64)_NE107HighestIndicatorValue))
				{
					// show Indicator only if it can be displayed
					nE107Control1.NE107Indicator = (string)_IndicatorLabels[(UInt64)_NE107HighestIndicatorValue];
					if (_IndicatorHelp != null && _IndicatorHelp.Contains((UInt64)_NE107HighestIndicatorValue))
					{
						nE107Control1.NE107Help = (string)_IndicatorHelp[(UInt64)_NE107HighestIndicatorValue];
					}
					else
					{
						nE107Control1.NE107Help = string.Empty;
					}
				}
			}
		}
		//---------------------------------------------------
		private void _UpdateIndicatorImage()
		{
			// Draws the cached classification only when both category flags are true.
			if (_CategoryAvailable && _CategoryValid)
			{
				nE107Control1.NE107Classification = _NE107Category;
			}
		}

		void ReadConfiguration(DeviceTypeInformation deviceTypeInformation)
		{
			// With the default fragment, the file is NE107Control.xml directly under the device
			// type's DataPath.
			string sPath = deviceTypeInformation.DataPath + _sConfigurationFilePath;
			StreamReader file = null;
			// Any exception, such as a missing file or malformed XML, is swallowed, leaving in
			// place the field defaults and any values already read.
			try
			{
				file = new StreamReader(sPath);
				XmlDocument doc = new XmlDocument();
				// With no resolver, the loader fetches no external DTDs or entities that the file
				// references.
				doc.XmlResolver = null;
				doc.Load(file);
				XmlNode nodeRoot = doc.DocumentElement;
				// Only direct children of the root element are read, matched by exact element
				// name; unknown elements are ignored, and a repeated element overrides an earlier
				// one.
				foreach (XmlNode node in nodeRoot.ChildNodes)
				{
					if (node.Name == "NE107Icon")
					{
						this.nE107IconTLO = node.InnerText;
					}
					if (node.Name == "NE107Text")
					{
						this.nE107TextTLO = node.InnerText;
					}
					if (node.Name == "NE107JumpMenu")
					{
						this.nE107MenuJumpTLO = node.InnerText;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// close file
				if (file != null)
					file.Close();
			}
		}

		#region ISDKInteractionMessageReceiver Members
		/// <summary>
		/// Records the sender of a HostingGuiNotification, then forwards every message, that one
		/// included, to the controller and returns the controller's answer.
		/// </summary>
		bool ISDKInteractionMessageReceiver.ReceiveMessage(ISDKInteractionMessage message)
		{
			// infer module id of hosting GUI from navigation notification
			if (message.Name == "HostingGuiNotification")
			{
				_HostingGuiSdkModuleID = message.SenderModuleId;
			}
			return _SdkInteractionController.ReceiveMessage(message);
		}
		#endregion

		public void NE107ControlMain_Click(object sender, EventArgs e)
		{
			// The request carries the configured menu path and goes to the hosting GUI id learned
			// in ReceiveMessage.
			var message = new GuiNavigationRequest(nE107MenuJumpTLO);
			_SdkInteractionController.SendMessage(_HostingGuiSdkModuleID, message);
		}
	}
}
