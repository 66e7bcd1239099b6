/*
 * Describes one device type by manufacturer, device ID, device version and DD version, and
 * resolves where its data lives on disk. Both constructors reach the same field setup, and the
 * data path is computed once there and never changes afterwards. The path is built as nested
 * hex-named folders under the base path. When the full folder is missing, trailing levels are
 * dropped until a folder that exists is found.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text.RegularExpressions;
using SDKTYPELIBLib;

namespace SDKModule.NE107Control.Configuration
{
	public class DeviceTypeInformation
	{
		#region Member Fields
		private const string DeviceTypeSubFolder = "DeviceTypes";

		private string _DataPathBase;
		private string _DataPath;
		private string _CompilationTime;
		private string _DDVersion;
		private Int32 _DeviceVersion;
		private Int32 _DeviceID;
		private Int32 _ManufacturerID;
		private string _LanguageIdentifier;
		#endregion

		#region Construction
		public DeviceTypeInformation(ISDKDDInformation DDInfo)
			: this(DDInfo.ManufacturerID, DDInfo.DeviceID, DDInfo.DeviceVersion, DDInfo.DDLVersion, DDInfo.DataPath, DDInfo.LanguageIdentifier, DDInfo.CompilationTime)
		{
		}

		public DeviceTypeInformation(Int32 ManufacturerID, Int32 DeviceID, Int32 DeviceVersion, string DDVersion, string DataPath, string LanguageIdentifier, string CompilationTime)
		{
			_ManufacturerID = ManufacturerID;
			_DeviceID = DeviceID;
			_DeviceVersion = DeviceVersion;
			_DDVersion = DDVersion;
			_DataPathBase = DataPath;
			_LanguageIdentifier = LanguageIdentifier;
			_CompilationTime = CompilationTime;
			// Gives base/DeviceTypes/manufacturer as 6 hex digits/device ID as 4 hex digits/device
			// version as 2 hex digits with the DD version appended directly; e.g. manufacturer
			// 0x1E, device 0x10, version 3 and DD version "01" give
			// base/DeviceTypes/00001E/0010/0301.
			string format = string.Join(Path.DirectorySeparatorChar.ToString(), "{0}", "{1}", "{2:X6}", "{3:X4}", "{4:X2}{5}");
			_DataPath = InitializeDataPath(format, _DataPathBase, DeviceTypeSubFolder, _ManufacturerID, _DeviceID, _DeviceVersion, _DDVersion);
		}
		#endregion

		#region Public Interface
		public override string ToString()
		{
			// Uses the same hex fields as the data path but joins them with no separators, so the
			// example above prints 00001E00100301.
			string format = "{0:X6}{1:X4}{2:X2}{3}";
			object[] args = new object[4] { _ManufacturerID, _DeviceID, _DeviceVersion, _DDVersion };
			return String.Format(format, args);
		}

		public string DataPathBase
		{
			get { return _DataPathBase; }
		}

		public string DataPath
		{
			get { return _DataPath; }
		}

		public string CompilationTime
		{
			get { return _CompilationTime; }
		}

		public string DDVersion
		{
			get { return _DDVersion; }
		}

		public Int32 DeviceVersion
		{
			get { return _DeviceVersion; }
		}

		public Int32 DeviceID
		{
			get { return _DeviceID; }
		}

		public Int32 ManufacturerID
		{
			get { return _ManufacturerID; }
		}

		public string LanguageIdentifier
		{
			get { return _LanguageIdentifier; }
		}

		/// <summary>
		/// True only when all three IDs are equal; the DD version, language and path are not
		/// compared.
		/// </summary>
		public bool Match(Int32 manufacturerID, Int32 deviceID, Int32 deviceVersion)
		{
			bool result = true;
			result &= (_ManufacturerID == manufacturerID);
			result &= (_DeviceID == deviceID);
			result &= (_DeviceVersion == deviceVersion);
			return result;
		}
		#endregion

		#region Private helpers
		/// <summary>
		/// Returns the deepest existing folder on the formatted path, or an empty string if no
		/// prefix exists. Each recursion drops the last argument. If that argument shares a folder
		/// segment with the one before it, only its placeholder is stripped, so the DD version
		/// turns 0301 into 03. Otherwise the whole last segment is removed.
		/// </summary>
		private string InitializeDataPath(string format, params object[] args)
		{
			string result = string.Format(format, args);
			if (!Directory.Exists(result))
			{
				if (args.Length > 0)
				{
					object[] newArgs = new object[args.Length - 1];
					Array.Copy(args, newArgs, args.Length - 1);
					string[] formatPath = format.Split(Path.DirectorySeparatorChar);
					string newFormat;
					if(formatPath.Length == args.Length)
					{
						string[] newFormatPath = new string[formatPath.Length - 1];
						Array.Copy(formatPath, newFormatPath, args.Length - 1);
						newFormat = string.Join(Path.DirectorySeparatorChar.ToString(), newFormatPath);
					}
					else
					{
						string lastFormatPathItemRegex = "{" + (args.Length - 1).ToString() + "[:X\\d]*}";
						formatPath[formatPath.Length - 1] = Regex.Replace(formatPath[formatPath.Length - 1], lastFormatPathItemRegex, string.Empty);
						newFormat = string.Join(Path.DirectorySeparatorChar.ToString(), formatPath);
					}
					result = InitializeDataPath(newFormat, newArgs);
				}
				else
				{
					result = string.Empty;
				}
			}
			return result;
		}
		#endregion
	}
}
