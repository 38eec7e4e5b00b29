/*
 * A grid cell or direction as an integer pair. It provides vector arithmetic, value equality and a
 * world position on the x-z plane, where y becomes z.
 */
using UnityEngine;

public struct Coordinate
{
    public int x;
    public int y;

    public static readonly Coordinate Zero = new Coordinate(0, 0);
    public static readonly Coordinate One = new Coordinate(1, 1);
    public static readonly Coordinate Up = new Coordinate(0, 1);
    public static readonly Coordinate Down = new Coordinate(0, -1);
    public static readonly Coordinate Left = new Coordinate(-1, 0);
    public static readonly Coordinate Right = new Coordinate(1, 0);

    public Coordinate(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static Coordinate operator +(Coordinate a, Coordinate b)
    {
        return new Coordinate(a.x + b.x, a.y + b.y);
    }

    public static Coordinate operator -(Coordinate a, Coordinate b)
    {
        return new Coordinate(a.x - b.x, a.y - b.y);
    }

    public static Coordinate operator *(Coordinate a, int scale)
    {
        return new Coordinate(a.x * scale, a.y * scale);
    }

    /// <summary>
    /// Compares both fields; Equals and GetHashCode below agree with it, so Coordinates work as
    /// dictionary keys.
    /// </summary>
    public static bool operator ==(Coordinate a, Coordinate b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Coordinate a, Coordinate b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        // Gives false for any object that is not a boxed Coordinate, including null.
        return obj is Coordinate && this == (Coordinate)obj;
    }

    public override int GetHashCode()
    {
        // For example, (1, 2) gives 397 ^ 2 = 399, while (0, 1) and (1, 0) give 1 and 397.
        return (x * 397) ^ y;
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, 0, y);
    }

    /// <summary>
    /// Returns the larger absolute component: (-3, 2) gives 3.
    /// </summary>
    public int GetLongistOffset()
    {
        return Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));
    }
}
