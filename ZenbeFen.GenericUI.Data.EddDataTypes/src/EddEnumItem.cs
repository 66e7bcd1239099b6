using System;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.EddDataTypes;
using Drawing = System.Drawing;
using ZenbeFen.GenericUI.Core;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Enumeration entry pairing an integer value with a label, help text and an optional image;
    /// Label and Help are never null after construction.
    /// </summary>
    public class EddEnumItem : IEddEnumItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EddEnumItem"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="label">The label.</param>
        /// <param name="help">The help.</param>
        public EddEnumItem(object value, string label, string help)
            : this(value, label, help, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EddEnumItem"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="label">The label.</param>
        /// <param name="help">The help.</param>
        /// <param name="icon">The system.drawing.icon associated with the enum item.</param>
        public EddEnumItem(object value, string label, string help, Drawing.Image icon)
        {
            // validate input parameters
            DbC.RequireParameterNotNull(this, value);
            // Only integer values are accepted, which is what CompareNumerics relies on when
            // ordering entries.
            DbC.Require(this, Core.GuiHelper.IsInteger(value), "The 'value' argument should be integer numeric value.");

            _Value = value;
            // Null label and help become empty strings so comparison and hashing never meet a
            // null.
            _Label = label == null ? String.Empty : label;
            _Help = help == null ? String.Empty : help;
            _Icon = icon; // this is permitted to be null
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// Gets the label.
        /// </summary>
        public string Label
        {
            get { return _Label; }
        }

        /// <summary>
        /// Gets the help.
        /// </summary>
        public string Help
        {
            get { return _Help; }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public Drawing.Image Icon
        {
            get { return _Icon; }
        }
        #region IComparable Members

        public virtual int CompareTo(object obj)
        {
            int result = 0;

            // check arguments
            if (obj == null)
            {
                result = 1;
            }
            else
            {
                if (!(obj is IEddEnumItem))
                {
                    throw new ArgumentException("The 'obj' argument must be of type 'IEddEnumItem'.");
                }

                // compare enum items
                IEddEnumItem enumItem = (IEddEnumItem)obj;

                // Ordering is by numeric value first, then label, help and icon as successive
                // tie-breakers.
                result = GuiHelper.CompareNumerics(Value, enumItem.Value);
                if (result == 0)
                {
                    // Label and help are compared ignoring case, so entries differing only in case
                    // count as equal here and therefore in Equals too.
                    result = String.Compare(Label, enumItem.Label, StringComparison.InvariantCultureIgnoreCase);
                    if (result == 0)
                    {
                        result = String.Compare(Help, enumItem.Help, StringComparison.InvariantCultureIgnoreCase);
                        if (result == 0)
                        {
                            // Icons are compared last, and only when value, label and help all
                            // tie.
                            result = GuiHelper.CompareObjects(Icon, enumItem.Icon);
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
            if (!(obj is IEddEnumItem))
            {
                // Anything else that implements IEddEnumItem is compared field by field through
                // CompareTo.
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
            // Label and help are hashed ignoring case, as CompareTo compares them. A null icon
            // contributes 0 to the hash.
            return Value.GetHashCode() ^ StringComparer.InvariantCultureIgnoreCase.GetHashCode(Label) ^ StringComparer.InvariantCultureIgnoreCase.GetHashCode(Help) ^ (Icon != null ? Icon.GetHashCode() : 0);
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Returns a string that represents the current <see cref="EddEnumItem"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="EddEnumItem"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Value = {0}, Label = {1}, Help = {2}", Value, Label, Help);
        }

        #endregion

        #region Private Data

        // Fields
        private readonly object _Value;
        private readonly string _Label;
        private readonly string _Help;
        private readonly Drawing.Image _Icon;

        #endregion Private Data
    }
}
