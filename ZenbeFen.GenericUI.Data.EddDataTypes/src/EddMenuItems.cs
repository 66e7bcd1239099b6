using System;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Base of the items of a menu; items of different kinds are ordered by their kind's name.
    /// </summary>
    public abstract class EddMenuItem : IEddMenuItem
    {
        #region IComparable Members

        public int CompareTo(object obj)
        {
            int result = 0;

            if (obj == null)
            {
                result = 1;
            }
            else
            {
                if (!(obj is EddMenuItem))
                {
                    throw new ArgumentException("The 'obj' argument must be of type 'EddMenuItem'.");
                }

                result = String.CompareOrdinal(GetType().Name, obj.GetType().Name);
                if (result == 0)
                {
                    result = CompareContent((EddMenuItem)obj);
                }
            }

            return result;
        }

        #endregion

        #region Overrides of Object

        public override bool Equals(object obj)
        {
            return obj is EddMenuItem && CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Orders two items of the same kind; layout items have no content and are all equal.
        /// </summary>
        protected virtual int CompareContent(EddMenuItem other)
        {
            return 0;
        }
    }

    /// <summary>
    /// Starts a new column in the menu's layout.
    /// </summary>
    public sealed class EddColumnBreakMenuItem : EddMenuItem
    {
    }

    /// <summary>
    /// Starts a new row in the menu's layout.
    /// </summary>
    public sealed class EddRowBreakMenuItem : EddMenuItem
    {
    }

    /// <summary>
    /// A separator line between menu items.
    /// </summary>
    public sealed class EddSeparatorMenuItem : EddMenuItem
    {
    }

    /// <summary>
    /// A static text; a null text becomes an empty string.
    /// </summary>
    public sealed class EddStaticTextMenuItem : EddMenuItem
    {
        public EddStaticTextMenuItem(string text)
        {
            _Text = text != null ? text : string.Empty;
        }

        public string Text
        {
            get { return _Text; }
        }

        protected override int CompareContent(EddMenuItem other)
        {
            return String.CompareOrdinal(Text, ((EddStaticTextMenuItem)other).Text);
        }

        private readonly string _Text;
    }

    /// <summary>
    /// An entity of the menu with the qualifiers the menu gives it.
    /// </summary>
    public sealed class EddEntityMenuItem : EddMenuItem
    {
        public EddEntityMenuItem(IEddEntityRef entityRef, EddMenuItemQualifiers qualifiers)
        {
            _EntityRef = entityRef;
            _Qualifiers = qualifiers;
        }

        public IEddEntityRef EntityRef
        {
            get { return _EntityRef; }
        }

        public EddMenuItemQualifiers Qualifiers
        {
            get { return _Qualifiers; }
        }

        /// <summary>
        /// Orders by the entity reference, then by the qualifiers.
        /// </summary>
        protected override int CompareContent(EddMenuItem other)
        {
            EddEntityMenuItem item = (EddEntityMenuItem)other;
            int result = EntityRef.CompareTo(item.EntityRef);
            return result != 0 ? result : Qualifiers.CompareTo(item.Qualifiers);
        }

        private readonly IEddEntityRef _EntityRef;
        private readonly EddMenuItemQualifiers _Qualifiers;
    }
}
