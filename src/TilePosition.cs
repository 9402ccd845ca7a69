/*
 * Integer grid coordinate as a value type, with equality, arithmetic and conversions to Unity
 * vectors at the cell corner or the cell centre.
 */
using UnityEngine;

public struct TilePosition
{
    public int x;
    public int y;

    public TilePosition(int pX, int pY)
    {
        this.x = pX;
        this.y = pY;
    }

    public bool Equals(TilePosition other)
    {
        return (this.x == other.x && this.y == other.y);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        return obj is TilePosition && Equals((TilePosition) obj);
    }

    /// <summary>
    /// Hash is x*10000 + y, so positions share a hash when y reaches 10000 or more, e.g. (0,10000)
    /// and (1,0); Equals still tells them apart.
    /// </summary>
    public override int GetHashCode()
    {
        return (this.x * 10000) + this.y;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(this.x, this.y);
    }

    public Vector3 ToVector3()
    {
        return new Vector3(this.x, this.y, 0f);
    }

    /// <summary>
    /// Adds 0.5 on each axis, so (2,3) becomes (2.5, 3.5).
    /// </summary>
    public Vector2 ToCentreVector2()
    {
        return new Vector2(this.x + 0.5f, this.y + 0.5f);
    }

    public Vector3 ToCentreVector3()
    {
        return new Vector3(this.x + 0.5f, this.y + 0.5f, 0f);
    }

    public override string ToString()
    {
        return string.Concat(new object[] { "[", this.x, ", ", this.y, "]" });
    }

    /// <summary>
    /// Squared length of the position read as a vector from the origin.
    /// </summary>
    public float GetSqrMagnitude()
    {
        return (float)(this.x * this.x + y * y);
    }

    public static TilePosition operator +(TilePosition t1, TilePosition t2)
    {
        return new TilePosition(t1.x + t2.x, t1.y + t2.y);
    }

    public static TilePosition operator -(TilePosition t1, TilePosition t2)
    {
        return new TilePosition(t1.x - t2.x, t1.y - t2.y);
    }

    public static bool operator ==(TilePosition t1, TilePosition t2)
    {
        return (t1.x == t2.x && t1.y == t2.y);
    }

    public static bool operator !=(TilePosition t1, TilePosition t2)
    {
        return !(t1 == t2);
    }
}
