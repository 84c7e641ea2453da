/*
 * Collects byte chunks in push order and joins them in GetBytes, so a serializer can push fields
 * without knowing the final size.
 */
using System;
using System.Collections.Generic;

public class ByteContainer
{
    private List<byte[]> list;

    private ByteContainer() { }

    /// <summary>
    /// Create is the only way to get an instance with its list set.
    /// </summary>
    public static ByteContainer Create()
    {
        ByteContainer result = new ByteContainer();

        if (result == null)
            return null;

        result.list = new List<byte[]>();

        if (result.list == null)
            return null;

        return result;
    }

    public int GetLength()
    {
        int result = 0;

        foreach (byte[] ar in list)
        {
            if (ar == null)
                continue;

            result += ar.Length;
        }

        return result;
    }

    public void Push(byte b)
    {
        byte[] ar = new byte[1];

		if (ar != null)
		{
			ar[0] = b;
		}

        Push(ar);
    }

    /// <summary>
    /// Empty arrays are dropped and add nothing to the output.
    /// </summary>
    public void Push(byte[] bytes)
    {
        if (bytes.Length == 0)
            return;
        
        list.Add(bytes);
    }

    public void Push(int i)
    {
        Push(i.ToByteArray());
    }

    /// <summary>
    /// Writes the entry count, then each key followed by its value, in the dictionary's enumeration
    /// order. A null dictionary writes count 0, just like an empty one.
    /// </summary>
    public void Push(Dictionary<float, float> dic)
    {
        if (dic == null)
        {
            int count = 0;
            Push(count.ToByteArray());

            return;
        }

        Push(dic.Count.ToByteArray());

        foreach (KeyValuePair<float, float> pair in dic)
        {
            Push(pair.Key.ToByteArray());
            Push(pair.Value.ToByteArray());
        }
    }

    /// <summary>
    /// Returns null, not an empty array, when nothing was pushed.
    /// </summary>
    public byte[] GetBytes()
    {
        int length = GetLength();

        if (length == 0)
            return null;

        byte[] result = new byte[length];

        if (result == null)
            return null;

        int idx = 0;

        foreach (byte[] ar in list)
        {
            if (ar == null)
                continue;

            Array.Copy(ar, 0, result, idx, ar.Length);
            idx += ar.Length;
        }

        return result;
    }
}
