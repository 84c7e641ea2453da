using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Byte conversions in BitConverter's byte order, the one ByteArrayReader reads. A Vector3 is x, y, z
/// as three floats; arrays are their elements back to back, with no length prefix.
/// </summary>
public static class ExtensionMethods
{
    public static byte[] ToByteArray(this int value)
    {
        return BitConverter.GetBytes(value);
    }

    public static byte[] ToByteArray(this float value)
    {
        return BitConverter.GetBytes(value);
    }

    public static byte[] ToByteArray(this int[] array)
    {
        byte[] result = new byte[4 * array.Length];

        for (int i = 0; i < array.Length; ++i)
            BitConverter.GetBytes(array[i]).CopyTo(result, 4 * i);

        return result;
    }

    public static byte[] ToByteArray(this Vector3 v)
    {
        byte[] result = new byte[12];

        BitConverter.GetBytes(v.x).CopyTo(result, 0);
        BitConverter.GetBytes(v.y).CopyTo(result, 4);
        BitConverter.GetBytes(v.z).CopyTo(result, 8);

        return result;
    }

    public static byte[] ToByteArray(this Vector3[] array)
    {
        byte[] result = new byte[12 * array.Length];

        for (int i = 0; i < array.Length; ++i)
            array[i].ToByteArray().CopyTo(result, 12 * i);

        return result;
    }

    /// <summary>
    /// Returns null when the length is not a whole number of ints.
    /// </summary>
    public static int[] ToIntArray(this byte[] b)
    {
        if (b == null || b.Length % 4 != 0)
            return null;

        int[] result = new int[b.Length / 4];

        for (int i = 0; i < result.Length; ++i)
            result[i] = BitConverter.ToInt32(b, 4 * i);

        return result;
    }

    public static Vector3 ToVector3(this byte[] b)
    {
        return new Vector3(BitConverter.ToSingle(b, 0), BitConverter.ToSingle(b, 4), BitConverter.ToSingle(b, 8));
    }

    /// <summary>
    /// Returns null when the length is not a whole number of vectors.
    /// </summary>
    public static Vector3[] ToVector3Array(this byte[] b)
    {
        if (b == null || b.Length % 12 != 0)
            return null;

        Vector3[] result = new Vector3[b.Length / 12];

        for (int i = 0; i < result.Length; ++i)
            result[i] = new Vector3(BitConverter.ToSingle(b, 12 * i), BitConverter.ToSingle(b, 12 * i + 4), BitConverter.ToSingle(b, 12 * i + 8));

        return result;
    }

    public static T GetLast<T>(this List<T> list)
    {
        return list[list.Count - 1];
    }
}
