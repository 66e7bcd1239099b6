// Stand-in for the GenericUI framework's GuiHelper: comparisons, thread marshalling and conversions.
using System;
using System.ComponentModel;
using System.Globalization;
using CoDIA.Infrastructure.Logging;

namespace ZenbeFen.GenericUI.Core
{
    /// <summary>
    /// Helpers shared by the GenericUI assemblies.
    /// </summary>
    public static class GuiHelper
    {
        /// <summary>
        /// Tells whether the value is of an integral numeric type.
        /// </summary>
        public static bool IsInteger(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort ||
                   value is int || value is uint || value is long || value is ulong;
        }

        /// <summary>
        /// Tells whether the value is of a numeric type.
        /// </summary>
        public static bool IsNumeric(object value)
        {
            return IsInteger(value) || value is float || value is double || value is decimal;
        }

        /// <summary>
        /// Posts the method to the provider's thread when the caller is on another one, and tells
        /// whether it did; false means the caller runs the method itself.
        /// </summary>
        public static bool SafeBeginInvoke(ISynchronizeInvoke provider, GuiMethodInvoker method, object[] args)
        {
            if (provider == null || !provider.InvokeRequired)
            {
                return false;
            }
            provider.BeginInvoke(method, args);
            return true;
        }

        /// <summary>
        /// The culture of a language id such as "en" or "de-DE"; an unknown id gives the invariant
        /// culture.
        /// </summary>
        public static CultureInfo ConvertLanguageIdToCultureInfo(string languageId)
        {
            try
            {
                return CultureInfo.GetCultureInfo(languageId);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        /// <summary>
        /// Logs that an object was left to the finalizer instead of being disposed.
        /// </summary>
        public static void LogUnexpectedFinalizerWarning(object instance)
        {
            Log.Warn(instance, "The instance was not disposed before it was finalized.");
        }

        /// <summary>
        /// Compares two numbers by value, whatever their numeric types; null sorts first.
        /// </summary>
        public static int CompareNumerics(object a, object b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (IsInteger(a) && IsInteger(b))
            {
                return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            }
            return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
        }

        /// <summary>
        /// Compares two objects: null sorts first, equal objects give 0, comparable objects of one
        /// type compare themselves, others compare by their text and then by their hash code.
        /// </summary>
        public static int CompareObjects(object a, object b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (a.Equals(b))
            {
                return 0;
            }
            if (a is IComparable && a.GetType() == b.GetType())
            {
                return ((IComparable)a).CompareTo(b);
            }
            int result = string.CompareOrdinal(a.ToString(), b.ToString());
            return result != 0 ? result : a.GetHashCode().CompareTo(b.GetHashCode());
        }
    }
}
