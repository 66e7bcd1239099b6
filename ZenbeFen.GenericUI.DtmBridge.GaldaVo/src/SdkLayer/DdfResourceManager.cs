/*
 * Implements the resource manager contract by splitting work between two sources. Text lookups
 * become a bracketed key, which DDLocalizer localizes using the bridge's language and interaction
 * controller. Images, icons, raw objects, file exports and the culture-change event all pass
 * straight through to the wrapped resource manager. Nothing is cached here, so each string call
 * reads the bridge's language identifier at call time, and a language change on the bridge takes
 * effect on the next lookup.
 */
using System;
using System.IO;
using System.Drawing;

using CoDIA.Infrastructure.Localization;

using SDKTYPELIBLib.Extension.Localization;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Internal.
	//

	internal sealed class DdfResourceManager : IResourceManager
	{
		/// <summary>
		/// Target of every non-string member; its return values, including null, and any exceptions
		/// it throws reach the caller unchanged.
		/// </summary>
		private readonly IResourceManager _CodiaResourceManager;
		/// <summary>
		/// Read on each string lookup for its current SDK language identifier and interaction
		/// controller.
		/// </summary>
		private readonly SdkDtmBridge _DtmBridge;


		/// <summary>
		/// Neither argument is checked here: a null bridge fails only on the first string lookup,
		/// and a null resource manager fails only on the first forwarded call.
		/// </summary>
		public DdfResourceManager(SdkDtmBridge dtmBridge, IResourceManager codiaResourceManager)
		{
			_CodiaResourceManager = codiaResourceManager;
			_DtmBridge = dtmBridge;
		}


		#region Implementation of IResourceManager

		/// <summary>
		/// Only the Id of the localized value is used, wrapped in square brackets before
		/// localization, so an Id of Title becomes the key [Title].
		/// </summary>
		public string GetString(LocalizedString localizedValue)
		{
			string propertyValue = "[" + localizedValue.Id + "]";

			return DDLocalizer.Localize(propertyValue, _DtmBridge.SdkLanguageIdentifier, _DtmBridge.SdkInteractionController);
		}

		/// <summary>
		/// Builds the same bracketed key from id alone, so for id Title the result matches the
		/// overload above for a value whose Id is Title; the namespace, uuid, default text and meta
		/// information do not affect the result.
		/// </summary>
		public string GetString(string resourceNamespace, string id, string uuid, string defaultText, string metaInformation)
		{
			string propertyValue = "[" + id + "]";

			return DDLocalizer.Localize(propertyValue, _DtmBridge.SdkLanguageIdentifier, _DtmBridge.SdkInteractionController);
		}


		/// <summary>
		/// Each image, icon, object and save overload hands its arguments on unchanged to the
		/// overload of the same shape on the wrapped manager.
		/// </summary>
		public Bitmap GetImage(LocalizedImage resourceImage)
		{
			return _CodiaResourceManager.GetImage(resourceImage);
		}

		public Bitmap GetImage(LocalizedImage resourceImage, string subImageIdentifier)
		{
			return _CodiaResourceManager.GetImage(resourceImage, subImageIdentifier);
		}

		public Bitmap GetImage(string resourceNamespace, string imageId)
		{
			return _CodiaResourceManager.GetImage(resourceNamespace, imageId);
		}

		public Bitmap GetImage(string resourceNamespace, string imageId, string imageUuid)
		{
			return _CodiaResourceManager.GetImage(resourceNamespace, imageId, imageUuid);
		}

		public Bitmap GetImage(string resourceNamespace, string imageId, string imageUuid, string metaInformation)
		{
			return _CodiaResourceManager.GetImage(resourceNamespace, imageId, imageUuid, metaInformation);
		}


		public Icon GetIcon(LocalizedImage resourceImage)
		{
			return _CodiaResourceManager.GetIcon(resourceImage);
		}

		public Icon GetIcon(string resourceNamespace, string iconId)
		{
			return _CodiaResourceManager.GetIcon(resourceNamespace, iconId);
		}

		public Icon GetIcon(string resourceNamespace, string iconId, string iconUuid)
		{
			return _CodiaResourceManager.GetIcon(resourceNamespace, iconId, iconUuid);
		}

		public Icon GetIcon(string resourceNamespace, string iconId, string iconUuid, string metaInformation)
		{
			return _CodiaResourceManager.GetIcon(resourceNamespace, iconId, iconUuid, metaInformation);
		}


		public object GetObject(string resourceNamespace, string objectId)
		{
			return _CodiaResourceManager.GetObject(resourceNamespace, objectId);
		}

		public object GetObject(string resourceNamespace, string objectId, string objectUuid)
		{
			return _CodiaResourceManager.GetObject(resourceNamespace, objectId, objectUuid);
		}

		public object GetObject(string resourceNamespace, string objectId, string objectUuid, string metaInformation)
		{
			return _CodiaResourceManager.GetObject(resourceNamespace, objectId, objectUuid, metaInformation);
		}


		public FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId)
		{
			return _CodiaResourceManager.SaveResourceToTempFolder(resourceNamespace, resourceId);
		}

		public FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId, string resourceUuid)
		{
			return _CodiaResourceManager.SaveResourceToTempFolder(resourceNamespace, resourceId, resourceUuid);
		}

		public FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId, string resourceUuid, string metaInformation)
		{
			return _CodiaResourceManager.SaveResourceToTempFolder(resourceNamespace, resourceId, resourceUuid, metaInformation);
		}

		public FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId)
		{
			return _CodiaResourceManager.SaveResourceToPath(targetPath, resourceNamespace, resourceId);
		}

		public FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId, string resourceUuid)
		{
			return _CodiaResourceManager.SaveResourceToPath(targetPath, resourceNamespace, resourceId, resourceUuid);
		}

		public FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId, string resourceUuid, string metaInformation)
		{
			return _CodiaResourceManager.SaveResourceToPath(targetPath, resourceNamespace, resourceId, resourceUuid, metaInformation);
		}

		public FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId)
		{
			return _CodiaResourceManager.SaveResourceToFile(targetFile, resourceNamespace, resourceId);
		}

		public FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId, string resourceUuid)
		{
			return _CodiaResourceManager.SaveResourceToFile(targetFile, resourceNamespace, resourceId, resourceUuid);
		}

		public FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId, string resourceUuid, string metaInformation)
		{
			return _CodiaResourceManager.SaveResourceToFile(targetFile, resourceNamespace, resourceId, resourceUuid, metaInformation);
		}

		/// <summary>
		/// Handlers are attached to and removed from the wrapped manager's event directly, so that
		/// manager raises culture changes, and removal needs an equal delegate to the one that was
		/// added.
		/// </summary>
		public event EventHandler CurrentCultureChanged
		{
			add { _CodiaResourceManager.CurrentCultureChanged += value; }
			remove { _CodiaResourceManager.CurrentCultureChanged -= value; }
		}

		#endregion
	}
}
