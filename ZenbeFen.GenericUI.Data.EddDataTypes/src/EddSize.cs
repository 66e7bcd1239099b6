using System;
using Drawing = System.Drawing;

using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// EDD dialog size.
    /// </summary>
    public sealed class EddSize : IEddSize
    {
        #region Contructor and public mambers from IDialogSize

        /// <summary>
        /// Shared default: medium width and medium height.
        /// </summary>
        public static readonly EddSize Default = new EddSize(EddSizeType.Medium, EddSizeType.Medium);

        /// <summary>
        /// Initializes a new instance of the <see cref="EddSize"/> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public EddSize(EddSizeType width, EddSizeType height)
        {
            _Width = width;
            _Height = height;
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public EddSizeType Width
        {
            get { return _Width; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public EddSizeType Height
        {
            get { return _Height; }
        }

        /// <summary>
        /// Converts dialog box size to system.drawing.size instance.
        /// </summary>
        /// <returns></returns>
        public Drawing.Size ToSize()
        {
            // convert integer value of EDD width and height enums to pixels
            int widthPixel = _EddWidthToPixel[(int)_Width];
            // Each size value's integer is used as an index into the pixel tables, so only values
            // 0 to 6 are valid; anything else throws IndexOutOfRangeException.
            int heightPixel = _EddHeightToPixel[(int)_Height];

            return new Drawing.Size(widthPixel, heightPixel);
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
                if (!(obj is IEddSize))
                {
                    throw new ArgumentException("The 'obj' argument must be of type 'IEddSize'.");
                }

                // compare enum items
                IEddSize dialogSize = (IEddSize) obj;

                // Orders by width first, then height.
                result = Width.CompareTo(dialogSize.Width);
                if (result == 0)
                {
                    result = Height.CompareTo(dialogSize.Height);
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
            if (!(obj is IEddSize))
            {
                return false;
            }

            // compare interfaces
            IEddSize dialogSize = (IEddSize)obj;
            return (Width == dialogSize.Width &&
                    Height == dialogSize.Height);
        }
               

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return Width.GetHashCode()^Height.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="EddSize"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="EddSize"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Width = {0}, Height = {1}", Width, Height);
        }

        #endregion

        #region Private Data

        private readonly EddSizeType _Width;
        private readonly EddSizeType _Height;

        /// <summary>
        /// Pixel widths indexed by the integer value of the width; the table length (7) must cover
        /// every width value.
        /// </summary>
        private static readonly int[] _EddWidthToPixel = new[] { 200, 300, 400, 500, 600, 700, 800 };
        /// <summary>
        /// Pixel heights indexed by the integer value of the height; e.g. index 2 gives 400 x 320
        /// when both values are 2.
        /// </summary>
        private static readonly int[] _EddHeightToPixel = new[] { 160, 240, 320, 400, 560, 640, 720 };

        #endregion

    }

}
