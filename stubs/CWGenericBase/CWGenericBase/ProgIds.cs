// Stand-in for COM activation by ProgId: creates the loaded type whose ProgId attribute matches.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CWGenericBase
{
    internal static class ProgIds
    {
        public static object Create(string progId)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .FirstOrDefault(t => { ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute)); return attribute != null && attribute.Value == progId; });
            if (type == null)
                throw new COMException("No class is registered for " + progId + ".");
            return Activator.CreateInstance(type);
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
