using System;

public static class ArrayHelper
{
    public static bool Contains<T>(T[] array, T value)
    {
        return array != null && Array.IndexOf(array, value) != -1;
    }

    /// <summary>
    /// Exact float equality; -1 when the value is absent.
    /// </summary>
    public static int IndexOf(float[] array, float value)
    {
        if (array == null)
            return -1;

        return Array.IndexOf(array, value);
    }

    /// <summary>
    /// Cuts bytes from offset into consecutive pieces of the given sizes, e.g. sizes 1 and 4 from
    /// offset 0 give bytes 0 and 1..4. Returns null on a negative size or where the bytes run short.
    /// </summary>
    public static byte[][] Split(int offset, byte[] bytes, params int[] sizes)
    {
        if (bytes == null || sizes == null || offset < 0)
            return null;

        byte[][] result = new byte[sizes.Length][];

        for (int i = 0; i < sizes.Length; ++i)
        {
            if (sizes[i] < 0 || sizes[i] > bytes.Length - offset)
                return null;

            result[i] = new byte[sizes[i]];
            Array.Copy(bytes, offset, result[i], 0, sizes[i]);
            offset += sizes[i];
        }

        return result;
    }
}
