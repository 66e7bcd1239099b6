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
        /// Throws an <see cref="InvalidOperationException"/> when the assertion does not hold.
        /// </summary>
        public static void Assert(object context, bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(Log.Source(context) + ": " + message);
            }
        }

        /// <summary>
        /// Throws an <see cref="InvalidOperationException"/> when the promised result does not hold.
        /// </summary>
        public static void Ensure(object context, bool condition, string message)
        {
            Assert(context, condition, message);
        }

        /// <summary>
        /// Throws an <see cref="InvalidOperationException"/> for a failure, with its cause.
        /// </summary>
        public static void Fail(object context, string message, Exception ex)
        {
            throw new InvalidOperationException(Log.Source(context) + ": " + message, ex);
        }

        /// <summary>
        /// Throws an <see cref="InvalidOperationException"/> when a member the call needs is null.
        /// </summary>
        public static void RequireMemberNotNull(object context, object member)
        {
            Assert(context, member != null, "A required member is null.");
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
