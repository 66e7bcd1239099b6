using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.EddDataTypes;
using System;
using System.Globalization;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Member of a collection-like entity: an entity reference plus a label and help text that are
    /// never null.
    /// </summary>
    public sealed class EddMember:IEddMember
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EddMember"/> class.
        /// </summary>
        /// <param name="entityName">The name.</param>
        /// <param name="entityType">Type of the entity.</param>
        public EddMember(string entityName, EddEntityType entityType)
            : this(entityName, entityType, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EddMember"/> class.
        /// </summary>
        /// <param name="entityName">The name.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="label">The label.</param>
        /// <param name="help">The help.</param>
        public EddMember(string entityName, EddEntityType entityType, string label, string help)
        {
            // The EddEntityRef constructor enforces a non-empty entity name.
            _EntityRef = new EddEntityRef(entityName, entityType);
            _Label = label != null ? label : string.Empty; // label must never be null
            _Help = help != null ? help : string.Empty; // help must never be null
        }

        /// <summary>
        /// The label of the member;
        /// </summary>
        public string Label
        {
            get { return _Label; }
        }

        /// <summary>
        /// The help for the member.
        /// </summary>
        public string Help
        {
            get { return _Help; }
        }

        /// <summary>
        /// Gets the name of the entity.
        /// </summary>
        public string EntityName
        {
            get { return _EntityRef.EntityName; }
        }

        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        public EddEntityType EntityType
        {
            get { return _EntityRef.EntityType; }
        }

        #region IComparable Members

        /// <summary>
        /// Accepts either another member or a bare entity reference; anything else throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;

            if (obj == null)
            {
                result = 1;
            }
            else if (obj is IEddMember)
            {
                IEddMember member = (IEddMember)obj;

                // For members, the order is name (ignoring case), type, label, then help.
                result = String.Compare(EntityName, member.EntityName, StringComparison.InvariantCultureIgnoreCase);
                if (result == 0)
                {
                    result = EntityType.CompareTo(member.EntityType);
                    if (result == 0)
                    {
                        result = String.Compare(Label, member.Label, StringComparison.InvariantCultureIgnoreCase);
                        if (result == 0)
                        {
                            result = String.Compare(Help, member.Help, StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                }
            }
            else if (obj is IEddEntityRef)
            {
                // A bare entity reference is compared by name and type only, so a member compares
                // as 0 with a reference to the same entity even though Equals would return false.
                IEddEntityRef entityRef = (IEddEntityRef) obj;

                result = string.Compare(EntityName, entityRef.EntityName, true, CultureInfo.InvariantCulture);

                if (result == 0)
                {
                    result = EntityType.CompareTo(entityRef.EntityType);
                }
            }
            else
            {
                // The message names only IEddMember, but IEddEntityRef is accepted above as well.
                throw new ArgumentException("The 'obj' argument must be of type 'IEddMember'.");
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
            if (!(obj is IEddMember))
            {
                return false;
            } 
            
            // compare interfaces
            IEddMember member = (IEddMember)obj; 
            // Strings are compared case-sensitively here, unlike CompareTo, so a CompareTo result
            // of 0 does not imply Equals.
            return (EntityName == member.EntityName &&
                    EntityType == member.EntityType &&
                    Label == member.Label &&
                    Help == member.Help);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Combines the entity reference hash with the exact label and help hashes.
            return _EntityRef.GetHashCode()^ Label.GetHashCode() ^ Help.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="EddMember"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="EddMember"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("EntityRef = {0}, Label = {1}, Help = {2}", _EntityRef, Label, Help);
        }

        #endregion

        #region Private Data

         // Fields    
        private string _Help;
        private string _Label;
        private EddEntityRef _EntityRef;

        #endregion Private Data
    }
}
