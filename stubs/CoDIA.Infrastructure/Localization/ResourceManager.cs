// Stand-in for the CoDIA localization: resource managers per device type over registered resource files.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace CoDIA.Infrastructure.Localization
{
    /// <summary>
    /// A localized text, named by its id.
    /// </summary>
    public class LocalizedString
    {
        public LocalizedString(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// A localized image, named by its id.
    /// </summary>
    public class LocalizedImage
    {
        public LocalizedImage(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    public interface IResourceManager
    {
        string GetString(LocalizedString localizedValue);
        string GetString(string resourceNamespace, string id, string uuid, string defaultText, string metaInformation);
        Bitmap GetImage(LocalizedImage resourceImage);
        Bitmap GetImage(LocalizedImage resourceImage, string subImageIdentifier);
        Bitmap GetImage(string resourceNamespace, string imageId);
        Bitmap GetImage(string resourceNamespace, string imageId, string imageUuid);
        Bitmap GetImage(string resourceNamespace, string imageId, string imageUuid, string metaInformation);
        Icon GetIcon(LocalizedImage resourceImage);
        Icon GetIcon(string resourceNamespace, string iconId);
        Icon GetIcon(string resourceNamespace, string iconId, string iconUuid);
        Icon GetIcon(string resourceNamespace, string iconId, string iconUuid, string metaInformation);
        object GetObject(string resourceNamespace, string objectId);
        object GetObject(string resourceNamespace, string objectId, string objectUuid);
        object GetObject(string resourceNamespace, string objectId, string objectUuid, string metaInformation);
        FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId);
        FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId, string resourceUuid);
        FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId, string resourceUuid, string metaInformation);
        FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId);
        FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId, string resourceUuid);
        FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId, string resourceUuid, string metaInformation);
        FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId);
        FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId, string resourceUuid);
        FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId, string resourceUuid, string metaInformation);
        event EventHandler CurrentCultureChanged;
    }

    /// <summary>
    /// The host's resource managers: device types register their resource files, and each
    /// instance of a device type gets a manager that looks resources up in those files, in the
    /// frame's culture.
    /// </summary>
    public static class CodiaResourceManager
    {
        public static CultureInfo CurrentFrameCulture
        {
            get { return _CurrentFrameCulture; }
            set
            {
                _CurrentFrameCulture = value;
                CurrentFrameCultureChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static void RegisterDeviceType(string deviceTypeId, string instanceId)
        {
            if (!_ResourceFiles.ContainsKey(deviceTypeId))
                _ResourceFiles[deviceTypeId] = new List<ResourceManager>();
        }

        /// <summary>
        /// The device type's files stay registered for its other instances.
        /// </summary>
        public static void UnregisterDeviceType(string deviceTypeId, string instanceId)
        {
        }

        /// <summary>
        /// Adds a compiled resource file of an assembly, once; a file the assembly does not hold
        /// throws.
        /// </summary>
        public static void RegisterResourceFile(string deviceTypeId, AssemblyName resourceAssembly, string resourceFileName)
        {
            Assembly assembly = Assembly.Load(resourceAssembly);
            if (assembly.GetManifestResourceInfo(resourceFileName) == null)
                throw new MissingManifestResourceException(resourceFileName + " is not in " + resourceAssembly.Name + ".");
            string baseName = resourceFileName.Substring(0, resourceFileName.Length - ".resources".Length);
            if (!_ResourceFiles[deviceTypeId].Any(file => file.BaseName == baseName))
                _ResourceFiles[deviceTypeId].Add(new ResourceManager(baseName, assembly));
        }

        public static IResourceManager GetResourceManager(string deviceTypeId, string instanceId)
        {
            return new HostResourceManager(_ResourceFiles[deviceTypeId]);
        }

        internal static event EventHandler CurrentFrameCultureChanged;

        private static CultureInfo _CurrentFrameCulture = CultureInfo.InvariantCulture;
        private static readonly Dictionary<string, List<ResourceManager>> _ResourceFiles = new Dictionary<string, List<ResourceManager>>();

        /// <summary>
        /// Looks each resource up by its id in the registered files, the first that has it wins;
        /// namespaces, uuids and meta information do not narrow the search.
        /// </summary>
        private sealed class HostResourceManager : IResourceManager
        {
            public HostResourceManager(List<ResourceManager> files)
            {
                _Files = files;
            }

            public string GetString(LocalizedString localizedValue) { return GetString(null, localizedValue.Id, null, localizedValue.Id, null); }
            public string GetString(string resourceNamespace, string id, string uuid, string defaultText, string metaInformation) { return GetObject(resourceNamespace, id) as string ?? defaultText; }
            public Bitmap GetImage(LocalizedImage resourceImage) { return GetImage((string)null, resourceImage.Id); }
            public Bitmap GetImage(LocalizedImage resourceImage, string subImageIdentifier) { return GetImage((string)null, resourceImage.Id + subImageIdentifier); }
            public Bitmap GetImage(string resourceNamespace, string imageId) { return GetObject(resourceNamespace, imageId) as Bitmap; }
            public Bitmap GetImage(string resourceNamespace, string imageId, string imageUuid) { return GetImage(resourceNamespace, imageId); }
            public Bitmap GetImage(string resourceNamespace, string imageId, string imageUuid, string metaInformation) { return GetImage(resourceNamespace, imageId); }
            public Icon GetIcon(LocalizedImage resourceImage) { return GetIcon((string)null, resourceImage.Id); }
            public Icon GetIcon(string resourceNamespace, string iconId) { return GetObject(resourceNamespace, iconId) as Icon; }
            public Icon GetIcon(string resourceNamespace, string iconId, string iconUuid) { return GetIcon(resourceNamespace, iconId); }
            public Icon GetIcon(string resourceNamespace, string iconId, string iconUuid, string metaInformation) { return GetIcon(resourceNamespace, iconId); }

            public object GetObject(string resourceNamespace, string objectId)
            {
                foreach (ResourceManager file in _Files)
                {
                    object value = file.GetObject(objectId, CurrentFrameCulture);
                    if (value != null)
                        return value;
                }
                return null;
            }

            public object GetObject(string resourceNamespace, string objectId, string objectUuid) { return GetObject(resourceNamespace, objectId); }
            public object GetObject(string resourceNamespace, string objectId, string objectUuid, string metaInformation) { return GetObject(resourceNamespace, objectId); }
            public FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId) { return SaveResourceToPath(Path.GetTempPath(), resourceNamespace, resourceId); }
            public FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId, string resourceUuid) { return SaveResourceToTempFolder(resourceNamespace, resourceId); }
            public FileInfo SaveResourceToTempFolder(string resourceNamespace, string resourceId, string resourceUuid, string metaInformation) { return SaveResourceToTempFolder(resourceNamespace, resourceId); }
            public FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId) { return SaveResourceToFile(Path.Combine(targetPath, resourceId), resourceNamespace, resourceId); }
            public FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId, string resourceUuid) { return SaveResourceToPath(targetPath, resourceNamespace, resourceId); }
            public FileInfo SaveResourceToPath(string targetPath, string resourceNamespace, string resourceId, string resourceUuid, string metaInformation) { return SaveResourceToPath(targetPath, resourceNamespace, resourceId); }

            /// <summary>
            /// Writes a text, image, icon or byte resource to the file; null when there is none.
            /// </summary>
            public FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId)
            {
                object value = GetObject(resourceNamespace, resourceId);
                if (value is string)
                    File.WriteAllText(targetFile, (string)value);
                else if (value is Image)
                    ((Image)value).Save(targetFile);
                else if (value is Icon)
                    using (FileStream stream = File.Create(targetFile))
                        ((Icon)value).Save(stream);
                else if (value is byte[])
                    File.WriteAllBytes(targetFile, (byte[])value);
                else
                    return null;
                return new FileInfo(targetFile);
            }

            public FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId, string resourceUuid) { return SaveResourceToFile(targetFile, resourceNamespace, resourceId); }
            public FileInfo SaveResourceToFile(string targetFile, string resourceNamespace, string resourceId, string resourceUuid, string metaInformation) { return SaveResourceToFile(targetFile, resourceNamespace, resourceId); }

            public event EventHandler CurrentCultureChanged
            {
                add { CurrentFrameCultureChanged += value; }
                remove { CurrentFrameCultureChanged -= value; }
            }

            private readonly List<ResourceManager> _Files;
        }
    }
}
