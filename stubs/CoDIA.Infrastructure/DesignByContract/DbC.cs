// Stand-in for the CoDIA design-by-contract helper: a failed contract throws.
using System;
using CoDIA.Infrastructure.Logging;

namespace CoDIA.Infrastructure.DesignByContract
{
    /// <summary>
    /// Contract checks; each failed check throws an exception naming the caller.
    /// </summary>
    public static class DbC
    {
        /// <summary>
        /// Throws an <see cref="ArgumentException"/> when the condition does not hold.
        /// </summary>
        public static void Require(object context, bool condition, string message)
        {
            if (!condition)
            {
                throw new ArgumentException(Log.Source(context) + ": " + message);
            }
        }

        /// <summary>
        /// Throws an <see cref="ArgumentNullException"/> when the parameter is null.
        /// </summary>
        public static void RequireParameterNotNull(object context, object parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(Log.Source(context), "A required parameter is null.");
            }
        }
    }
}
