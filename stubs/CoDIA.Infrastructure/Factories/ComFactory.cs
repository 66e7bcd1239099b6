// Stand-in for COM activation by ProgId: creates the loaded type whose ProgId attribute matches.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CoDIA.Infrastructure.Factories
{
    /// <summary>
    /// Classes are registered by being loaded, or by lying in the application's folder.
    /// </summary>
    public static class ComFactory
    {
        /// <summary>
        /// COM looks a ProgId up in the registry; this stub instead matches the ProgId attribute of
        /// loaded .NET types, and skips DLLs in the folder that are not .NET assemblies.
        /// </summary>
        public static object CreateByProgId(string progId)
        {
            Type type = Find(progId);
            if (type == null)
            {
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        Assembly.LoadFrom(file);
                    }
                    catch (BadImageFormatException)
                    {
                    }
                }
                type = Find(progId);
            }
            if (type == null)
                throw new COMException("No class is registered for " + progId + ".");
            return Activator.CreateInstance(type);
        }

        private static Type Find(string progId)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .FirstOrDefault(t => { ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute)); return attribute != null && attribute.Value == progId; });
        }

        private static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
