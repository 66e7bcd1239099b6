using System;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Representation of Line type
    /// </summary>
    public sealed class EddLineType:IEddLineType
    {
        #region Static members

        /// <summary>
        /// Shared default: a solid line with data index 1.
        /// </summary>
        public static readonly EddLineType Default = new EddLineType(EddLineKind.Solid, 1);

        #endregion

        #region Constructor  , properties  and methods implementing IEddLineType

        /// <summary>
        /// Initializes a new instance of the <see cref="EddLineType"/> class.
        /// </summary>
        /// <param name="kind">The kind.</param>
        /// <param name="dataIndex">Index of the data.</param>
        public EddLineType(EddLineKind kind, int dataIndex)
        {
            _Kind = kind;
            _DataIndex = dataIndex;
        }

        /// <summary>
        /// Gets the kind.
        /// </summary>
        public EddLineKind Kind
        {
            get { return _Kind; }
        }

        /// <summary>
        /// Gets the index of the data.
        /// </summary>
        public int DataIndex
        {
            get { return _DataIndex; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by kind first, then by data index.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;

            if (obj == null)
            {
                // Null sorts before any instance.
                result = 1;
            }
            else
            {
                if (!(obj is IEddLineType))
                {
                    throw new ArgumentException("The 'obj' argument must be of type 'IEddLineType'.");
                }

                IEddLineType lineType = (IEddLineType)obj;

                result = Kind.CompareTo(lineType.Kind);

                if (result == 0)
                {
                    result = DataIndex.CompareTo(lineType.DataIndex);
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
            // Equality accepts any IEddLineType and checks the same two fields that CompareTo
            // uses.
            if (!(obj is IEddLineType))
            {
                return false;
            }

            // compare interfaces
            IEddLineType lineType = (IEddLineType)obj;
            return (Kind == lineType.Kind &&
                DataIndex == lineType.DataIndex);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hash uses the same two fields as Equals, so equal line types hash alike.
            return Kind.GetHashCode()^DataIndex.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="EddLineType"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="EddLineType"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Kind = {0}, DataIndex = {1}", Kind, DataIndex);
        }

        #endregion

        #region Private Data

        // Fields
        private readonly EddLineKind _Kind;
        private readonly int _DataIndex;

        #endregion Private Data
    }
}
