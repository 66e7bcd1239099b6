// Stand-in for the GenericUI framework's core types: the GUI invoker, error handling, file lookup and the lock level.
using System;
using System.IO;
using System.Linq;
using CoDIA.Infrastructure.Logging;

namespace ZenbeFen.GenericUI.Core
{
    public delegate void GuiMethodInvoker();

    public static class ErrorHelper
    {
        /// <summary>
        /// Logs an error the caller cannot recover from; the GUI goes on.
        /// </summary>
        public static void UnrecoverableError(object sender, Exception ex)
        {
            Log.Fatal(sender, "Unrecoverable error.", ex);
        }
    }

    /// <summary>
    /// Finds files in its search paths, in their order.
    /// </summary>
    public class FileLocator
    {
        public FileLocator(string[] searchPaths)
        {
            _SearchPaths = searchPaths;
        }

        /// <summary>
        /// The full name of the first file of that name, or null.
        /// </summary>
        public string Locate(string fileName)
        {
            return _SearchPaths.Where(path => path != null).Select(path => Path.Combine(path, fileName)).FirstOrDefault(File.Exists);
        }

        private readonly string[] _SearchPaths;
    }

    public enum GuiLockLevel
    {
        Unlocked = 0
    }
}

namespace ZenbeFen.GenericUI.Core.Collections
{
    /// <summary>
    /// The namespace is imported by the bridge; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace ZenbeFen.GenericUI.GenericInterfaces.Common
{
    /// <summary>
    /// The namespace is imported by the bridge; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
