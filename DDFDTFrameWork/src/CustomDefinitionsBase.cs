/*
 * Holds shared constants for the DTM: its configuration name, the XML tag and attribute names used
 * for settings, feature defaults, and a hook that can change the device type assembly name.
 */
using System.Windows.Forms;

namespace DDFDTFrameWork
{
	public class CustomDefinitionsBase
	{
		public const string DTM_CONFIG_NAME = "DTM-Configuration";
		public const string DTM_CONFIG_FILE = "";
		public const string DTM_CONFIG_SCHEMA = "";

		public const string XML_NAME_ATTRIB_NAME = "name";
		public const string XML_VALUE_ATTRIB_NAME = "value";

		public const string XML_TAG_SETTING = "Setting";
		public const string XML_TAG_DTM_NAME = "DtmName";
		public const string XML_TAG_DTM_VERSION = "DtmVersion";
		public const string XML_TAG_DTM_DATE = "DtmDate";
		public const string XML_TAG_DEVICE_VERSION = "DeviceTypeVersion";
		public const string XML_TAG_CUSTOMDEVICENAME = "UseCustomDeviceName";
		public const string XML_TAG_ABOUT_INIT_STRING = "AboutBoxInitString";

		/// <summary>
		/// CustomDefinitions declares a constant with the same name, which hides this one when it
		/// is read through the derived class.
		/// </summary>
		public const bool ENABLE_AUDIT_TRAIL_LOG = false;

		public const int MAX_NUM_FAILED_TRANSACTIONS_FOR_DISCONNECT = -1;
		
		/// <summary>
		/// Returns the name unchanged, so callers get back exactly the string they pass in, null
		/// included.
		/// </summary>
		public static string OverrideDeviceTypeAssemblyName(string assemblyName)
		{
			return assemblyName;
		}
	}
}
