using System;

/// <summary>
/// A range of two floats, left and right, stored as 8 bytes: left then right, in BitConverter's
/// byte order.
/// </summary>
public struct FloatRange
{
    public static readonly FloatRange infinity = new FloatRange(float.NegativeInfinity, float.PositiveInfinity);

    public float left;
    public float right;

    public FloatRange(float left, float right)
    {
        this.left = left;
        this.right = right;
    }

    public byte[] ToByteArray()
    {
        byte[] result = new byte[8];

        BitConverter.GetBytes(left).CopyTo(result, 0);
        BitConverter.GetBytes(right).CopyTo(result, 4);

        return result;
    }

    public static FloatRange FromByteArray(byte[] b)
    {
        return FromByteArray(b, 0);
    }

    public static FloatRange FromByteArray(byte[] b, int index)
    {
        return new FloatRange(BitConverter.ToSingle(b, index), BitConverter.ToSingle(b, index + 4));
    }

    public override bool Equals(object obj)
    {
        return obj is FloatRange && this == (FloatRange)obj;
    }

    public override int GetHashCode()
    {
        return left.GetHashCode() ^ right.GetHashCode();
    }

    public static bool operator ==(FloatRange a, FloatRange b)
    {
        return a.left == b.left && a.right == b.right;
    }

    public static bool operator !=(FloatRange a, FloatRange b)
    {
        return !(a == b);
    }
}
