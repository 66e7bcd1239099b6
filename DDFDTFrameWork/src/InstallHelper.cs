using System.Collections;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;

namespace DDFDTFrameWork
{
	#region DCOM Installer
	/// <summary>
	/// DCOM Installer registers class library for COM. Can also be installed via
	/// installutil.exe DTMHART_DDFDTFrameWork_LANNEREX_001.dll
	/// </summary>

	[RunInstallerAttribute(true)]
	public class InstallHelper : System.Configuration.Install.Installer
	{
		/// <summary>
		/// InstallHelper.InstallHelper
		/// </summary>
		public InstallHelper()
		{
		}

		/// <summary>
		/// InstallHelper.Install
		/// </summary>
		/// <param name="stateSaver"></param>
		public override void Install(IDictionary stateSaver)
		{
			// Registers the assembly for COM with its code base so the frame can load it from its
			// install folder; failure aborts the install.
			base.Install(stateSaver);
			RegistrationServices registrationServices = new RegistrationServices();
			if (!registrationServices.RegisterAssembly(this.GetType().Assembly,AssemblyRegistrationFlags.SetCodeBase))
			{
				throw new InstallException("Failed To Register for COM");
			}
		}

		/// <summary>
		/// InstallHelper.Uninstall
		/// </summary>
		/// <param name="savedState"></param>
		public override void Uninstall(IDictionary savedState)
		{
			// Removes the COM registration; failure aborts the uninstall.
			base.Uninstall(savedState);
			RegistrationServices registrationServices = new RegistrationServices();
			if (!registrationServices.UnregisterAssembly(this.GetType().Assembly))
			{
				throw new InstallException("Failed To Unregister for COM");
			}
		}
	}

	#endregion DCOM Installer
}
