/*
 * Pairs a handle's centre with its square hit rectangle for drag tests.
 */
using System.Windows;

namespace VelteTor.Diagram
{
    public class PointParam
    {
        public Point Point;
        public Rect Rect;
    }
}
