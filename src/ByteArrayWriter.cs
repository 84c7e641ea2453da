/*
 * Writes bytes, ints and floats in sequence into a caller-supplied array that never grows. Ints
 * and floats take 4 bytes in BitConverter order, and writing past the end throws.
 */
using System;

using UnityEngine;

public struct ByteArrayWriter
{
	private byte[] bytes;
	private int carriage;

	public ByteArrayWriter(byte[] bytes)
	{
		this.bytes = bytes;
		this.carriage = 0;
	}

	public bool IsValid { get { return bytes != null; } }

	public void WriteByte(byte value)
	{
		bytes[carriage++] = value;
	}

	public void WriteInt(int value)
	{
		byte[] bts = BitConverter.GetBytes(value);

		for(int i = 0; i < 4; ++i)
		{
			WriteByte(bts[i]);
		}
	}

	public void WriteFloat(float value)
	{
		byte[] bts = BitConverter.GetBytes(value);

		for (int i = 0; i < 4; ++i)
		{
			WriteByte(bts[i]);
		}
	}
}
