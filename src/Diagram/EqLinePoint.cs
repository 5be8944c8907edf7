/*
 * Holds a point in whole-number coordinates and tests whether a position lies within PtSize of it
 * on both axes, edges included, e.g. (104,96) hits (100,100).
 */
namespace VelteTor.Diagram
{
    public class EqLinePoint
    {
        public long X;
        public long Y;
        public readonly int PtSize = 4;

        public EqLinePoint(long a, long b)
        {
            X = a;
            Y = b;
        }

        public EqLinePoint()
        {
            X = 0;
            Y = 0;
        }

        public bool Within(long a, long b)
        {
            if (a >= X - PtSize && b >= Y - PtSize && a <= X + PtSize && b <= Y + PtSize)
                return true;
            else
                return false;
        }
    }
}
