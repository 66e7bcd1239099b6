using System;
using System.Text.RegularExpressions;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// EDD Range interval data type
    /// </summary>
    public sealed class EddRangeInterval : IEddRangeInterval
    {

        #region Public members
        /// <summary>
        /// Unbounded interval with no pattern check; every comparable value that needs no
        /// conversion passes.
        /// </summary>
        public static readonly EddRangeInterval Empty = new EddRangeInterval(null, null);
        #endregion

        #region Constructor, properties, and methods implementing IRangeInterval interface

        /// <summary>
        /// A null bound means that side is open.
        /// </summary>
        public EddRangeInterval(object min, object max)
        {
            // validate input parameters
            DbC.Require(this, min == null || min is IComparable, "The 'min' argument must be IComparable value or a null reference.");
            DbC.Require(this, max == null || max is IComparable, "The 'max' argument must be IComparable value or a null reference.");

            // both range boundaries should be defined and satisfy min <= max condition
            if (min != null && max != null)
            {
                // An inverted range is logged rather than rejected, so min greater than max is
                // allowed and then no value can pass.
                if (((IComparable)min).CompareTo(max) > 0)
                {
                    Log.Warn(this, "The 'min' argument should be less that or equal to the 'max' argument. " + min + "<=" + max);
                }
            }

            _Min = min;
            _Max = max;
            _RegularExpression = null;
        }

        /// <summary>
        /// Adds a pattern check on top of the bounds; the bounds still apply to the string length.
        /// </summary>
        public EddRangeInterval(Regex regularExpression, object min, object max):this(min, max)
        {
            _RegularExpression = regularExpression;
        }

        public object Min
        {
            get { return _Min; }
        }

        public object Max
        {
            get { return _Max; }
        }

        public bool IsValueInRange(object value)
        {
            bool isRegularExpressionMatch;

            return IsValueInRange(value, out isRegularExpressionMatch);
        }

        /// <summary>
        /// Strings are checked by length against the bounds, after the pattern when one is present.
        /// </summary>
        public bool IsValueInRange(object value, out bool isRegularExpressionMatch)
        {
            bool result = false;

            // validate input parameters
            DbC.Require(this, value is IComparable, "The 'value' argument must be IComparable.");

            string stringValue = null;
            if (value is string)
            {
                stringValue = (string)value;
                // From here on, bounds for a string are compared against its length, e.g. "abcd"
                // is tested as 4 against Min and Max.
                value = stringValue.Length;
            }

            // use validation by regular expression if it is present
            isRegularExpressionMatch = true;
            // isRegularExpressionMatch stays true when there is no pattern, so callers can only
            // tell a pattern failure from a range failure when a pattern exists.
            if (IsRegularExpression)
            {
                // A pattern requires the checked value to be a string.
                DbC.Require(this, stringValue != null, "The 'value' expected to be of 'String' type when IsRegularExpression is true.");

                isRegularExpressionMatch = _RegularExpression.IsMatch(stringValue);
            }

            // check min and max range
            if (isRegularExpressionMatch)
            {
                // The value is converted to each bound's type before comparing; e.g. int 4 against
                // a double Min of 2.5 becomes 4.0 >= 2.5. A failed conversion throws instead of
                // returning false.
                result = 
                    (Min == null || ((IComparable)(value.GetType() == Min.GetType() ? value : Convert.ChangeType(value, Min.GetType()))).CompareTo(Min) >= 0) &&
                     (Max == null || ((IComparable)(value.GetType() == Max.GetType() ? value : Convert.ChangeType(value, Max.GetType()))).CompareTo(Max) <= 0);
            }

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IRangeInterval"/> is regular expression.
        /// </summary>
        /// <value><c>true</c> if this instance is regular expression; otherwise, <c>false</c>.</value>
        public bool IsRegularExpression
        {
            get { return _RegularExpression != null; }
        }

        /// <summary>
        /// Gets the regular expression.
        /// </summary>
        /// <value>The regular expression.</value>
        public Regex Regex
        {
            get { return _RegularExpression; }
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            int result = 0;

            // check arguments
            if (obj == null)
            {
                result = 1;
            }
            else
            {
                if (!(obj is IEddRangeInterval))
                {
                    throw new ArgumentException("The 'obj' argument must be of type 'IEddRangeInterval'.");
                }

                IEddRangeInterval rangeInterval = (IEddRangeInterval)obj;

                result = Core.GuiHelper.CompareObjects(Min, rangeInterval.Min);
                if (result == 0)
                {
                    result = Core.GuiHelper.CompareObjects(Max, rangeInterval.Max);

                    if (result == 0)
                    {
                        result = Core.GuiHelper.CompareObjects(IsRegularExpression, rangeInterval.IsRegularExpression);
                        // The pattern takes part in the order only when both sides have one.
                        if (result == 0 && IsRegularExpression)
                        {
                            // The pattern is reached only through the concrete class, so another
                            // IEddRangeInterval implementation with a pattern throws here.
                            if (!(obj is EddRangeInterval))
                            {
                                throw new ArgumentException("The 'obj' argument must be of type 'EddRangeInterval'.");
                            }

                            result = Core.GuiHelper.CompareObjects(Regex, ((EddRangeInterval)rangeInterval).Regex);
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            // compare references types
            if (!(obj is IEddRangeInterval))
            {
                return false;
            }

            // compare interfaces
            return (CompareTo(obj) == 0);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Combines min, max and pattern with the multiplier 397, treating null as 0.
            int hashCode = _Min != null ? _Min.GetHashCode() : 0;
            hashCode = (hashCode*397)^(_Max != null ? _Max.GetHashCode() : 0);
            hashCode = (hashCode*397)^(_RegularExpression != null ? _RegularExpression.GetHashCode() : 0);

            return hashCode;
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="EddRangeInterval"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="EddRangeInterval"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Min = {0}, Max = {1}", Min, Max);
        }

        #endregion

        #region Private Data

        // Fields
        private readonly object _Min;
        private readonly object _Max;
        private readonly Regex _RegularExpression;

        #endregion Private Data
    }

}
