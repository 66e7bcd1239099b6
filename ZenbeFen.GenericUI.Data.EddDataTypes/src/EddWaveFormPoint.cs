/*
 * Holds one x/y pair of a waveform. Two points are equal when the other is any IEddWaveFormPoint
 * with exactly the same X and Y, which lets arrays of points be compared element by element.
 */
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Immutable point of a waveform.
    /// </summary>
    public sealed class EddWaveFormPoint : IEddWaveFormPoint
    {
        public EddWaveFormPoint(double x, double y)
        {
            _X = x;
            _Y = y;
        }

        public double X
        {
            get { return _X; }
        }

        public double Y
        {
            get { return _Y; }
        }

        public override bool Equals(object obj)
        {
            IEddWaveFormPoint point = obj as IEddWaveFormPoint;
            return point != null && X == point.X && Y == point.Y;
        }

        public override int GetHashCode()
        {
            // Equal points have equal X and Y, so their XORed hashes match, as Equals requires.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("X = {0}, Y = {1}", X, Y);
        }

        private readonly double _X;
        private readonly double _Y;
    }
}
