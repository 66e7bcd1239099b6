/*
 * Holds the assembly version as a compile-time constant string, hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace SDKModule.NE107Control.VersionInfo
{
	/// <summary>
	/// Version info definitions
	/// </summary>
    [ComVisible(false)]
	public class VersionInformation
	{
		public const string ASSEMBLY_VERSION = "1.0.29510.5";
	}
}
