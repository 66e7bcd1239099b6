using System;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Immutable reference to a named entity of a given type; both values are fixed at
    /// construction, so equality and the hash stay stable.
    /// </summary>
    public sealed class EddEntityRef:IEddEntityRef
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EddEntityRef"/> class.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        /// <param name="entityType">Type of the entity.</param>
        public EddEntityRef(string entityName, EddEntityType entityType)
        {
            // An empty or null name is rejected here, which lets GetHashCode call
            // EntityName.GetHashCode without a null check.
            DbC.Require(this, !string.IsNullOrEmpty(entityName), "The 'entityName' argument must be a non-empty string.");

            _EntityName = entityName;
            _EntityType = entityType;
        }

        /// <summary>
        /// Gets the name of the entity.
        /// </summary>
        public string EntityName
        {
            get { return _EntityName; }
        }

        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        public EddEntityType EntityType
        {
            get { return _EntityType; }
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has the following meanings: 
        /// Value Meaning Less than zero This instance is less than <paramref name="obj"/>. 
        /// Zero This instance is equal to <paramref name="obj"/>. 
        /// Greater than zero This instance is greater than <paramref name="obj"/>. 
        /// </returns>
        /// <exception cref="T:System.ArgumentException">
        /// <paramref name="obj"/> is not the same type as this instance. 
        /// </exception>
        /// <filterpriority>2</filterpriority>
        public int CompareTo(object obj)
        {
            int result = 0;

            // Null sorts before any instance, so a non-null reference always compares greater than
            // null.
            if (obj == null)
            {
                result = 1;
            }
            else
            {
                if (!(obj is IEddEntityRef))
                {
                    throw new ArgumentException("The 'obj' argument must be of type 'IEddEntityRef'.");
                }

                IEddEntityRef entityRef = (IEddEntityRef) obj;
                // Names are ordered ignoring case, with the type only breaking ties.
                result = String.Compare(EntityName, entityRef.EntityName, StringComparison.InvariantCultureIgnoreCase);
                if (result == 0)
                {
                    // Type decides the order only when the names match apart from case.
                    result = EntityType.CompareTo(entityRef.EntityType);
                }
            }

            return result;
        }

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
            if (!(obj is IEddEntityRef))
            {
                return false;
            }

            // compare interfaces
            IEddEntityRef entityRef = (IEddEntityRef)obj; 
            // Equality uses case-sensitive name comparison while CompareTo ignores case, so "Abc"
            // and "ABC" of one type compare as 0 but are not Equal.
            return (EntityName == entityRef.EntityName &&
                EntityType == entityRef.EntityType);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the exact name, which agrees with the case-sensitive Equals.
            return EntityName.GetHashCode()^EntityType.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="EddEntityRef"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="EddEntityRef"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("EntityName = {0}, EntityType = {1}", EntityName, EntityType);
        }

        #endregion

        #region Private Data

        // Fields
        private readonly string _EntityName;
        private readonly EddEntityType _EntityType;

        #endregion Private Data
    }
}
