/*
 * Sequential reader over a byte array: each Read method decodes one value at the carriage with
 * BitConverter or UTF-8 and advances the carriage by the bytes used. Because it is a struct, every
 * copy has its own carriage, so callers that need to see the advance pass it by ref. Reading past
 * the end throws from the array access or from BitConverter.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public struct ByteArrayReader
{
    byte[] bytes;
    int carriage;

    public ByteArrayReader(byte[] bytes, int carriage = 0)
    {
        this.bytes = bytes;
        this.carriage = carriage;
    }

    public int Carriage { get { return carriage; } set { carriage = value; } }
    public byte[] Bytes { get { return bytes; } }
    public bool IsValid { get { return bytes != null; } }

    /// <summary>
    /// Returns the int at the carriage without advancing, so a version can be inspected before
    /// dispatching.
    /// </summary>
    public int PeekInt()
    {
        return BitConverter.ToInt32(bytes, carriage);
    }

    public byte ReadByte()
    {
        byte result = bytes[carriage];
        ++carriage;

        return result;
    }

    public int ReadInt()
    {
        int result = BitConverter.ToInt32(bytes, carriage);
        carriage += 4;

        return result;
    }

    public float ReadFloat()
    {
        float result = BitConverter.ToSingle(bytes, carriage);
        carriage += 4;

        return result;
    }

    public FloatRange ReadFloatRange()
    {
        FloatRange result = FloatRange.FromByteArray(bytes, carriage);
        // Advances 8 bytes, the width FloatRange.FromByteArray is taken to read.
        carriage += 8;

        return result;
    }

	public string ReadString(int count)
	{
		string result = Encoding.UTF8.GetString(bytes, carriage, count);
		carriage += count;

		return result;
	}

    public Vector3 ReadVector3()
    {
        float x = ReadFloat();
        float y = ReadFloat();
        float z = ReadFloat();

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Reads pairCount key/value pairs of 8 bytes each. A repeated key makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<float, float> ReadDictionary(int pairCount)
    {
        Dictionary<float, float> result = new Dictionary<float, float>(pairCount);

        for (int i = 0; i < pairCount; ++i)
        {
            float k = ReadFloat();
            float v = ReadFloat();

            result.Add(k, v);
        }

        return result;
    }

    public byte[] ReadByteArray(int size)
    {
        byte[] result = new byte[size];

        Array.Copy(bytes, carriage, result, 0, size);

        carriage += size;

        return result;
    }

    public Vector3[] ReadVector3Array(int size)
    {
        Vector3[] result = new Vector3[size];

        int length = result.Length;

        for (int i = 0; i < length; ++i)
        {
            result[i] = ReadVector3();
        }

        return result;
    }

    public int[] ReadIntArray(int size)
    {
        int[] result = new int[size];

        int length = result.Length;

        for (int i = 0; i < length; ++i)
        {
            result[i] = ReadInt();
        }

        return result;
    }
}
