/*
 * Holds a mutable pair of decimal coordinates compared by value: two points are equal when both X
 * and Y match, and the hash combines those same two values.
 */
#region Using Directives

#endregion

namespace TorreVik.Eulear.Utilities
{
    public class Point2D
    {
        public Point2D() : this(0, 0)
        {
        }

        public Point2D(decimal x, decimal y)
        {
            X = x;
            Y = y;
        }

        public decimal X { get; set; }
        public decimal Y { get; set; }

        public override string ToString()
        {
            return string.Format("({0}, {1})", X, Y);
        }

        public Point2D Clone()
        {
            return new Point2D(X, Y);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Point2D);
        }

        public bool Equals(Point2D other)
        {
            // A null argument, or an object that is not a Point2D coming through Equals(object),
            // yields false.
            return other != null && X == other.X && Y == other.Y;
        }

        public override int GetHashCode()
        {
            unchecked
                {
                    // Because X and Y are settable, changing a point after using it as a hashed
                    // key changes its hash.
                    int hash = 41;
                    hash = hash*486187739 + X.GetHashCode();
                    hash = hash*486187739 + Y.GetHashCode();
                    return hash;
                }
        }
    }
}
