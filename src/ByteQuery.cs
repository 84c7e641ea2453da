/*
 * Reference-type reader that pops values from a byte array at a moving carriage, so everyone
 * holding the same instance shares one carriage.
 */
using System;
using System.Text;

public class ByteQuery
{
	private byte[] bytes; // main byte array
	private int carriage; // pointer

	private ByteQuery() { }

	public int Carriage { get { return carriage; } }

	/// <summary>
	/// Throws for a null array or a carriage outside 0 to Length - 1, so an empty array is always
	/// rejected.
	/// </summary>
	public static ByteQuery Create(byte[] b, int carriage = 0)
	{
		if (b == null)
			throw new ArgumentNullException("b");

		if (carriage < 0 || carriage >= b.Length)
			throw new ArgumentOutOfRangeException("carriage");

		return new ByteQuery() { bytes = b, carriage = carriage };
	}

	public int GetLength()
	{
		return bytes.Length;
	}

	/// <summary>
	/// Pop is the only method that checks bounds. It returns null without advancing for a count of
	/// 0 or less, or for one that runs past the end: with 10 bytes and carriage 8, Pop(2) succeeds
	/// and Pop(3) returns null.
	/// </summary>
	public byte[] Pop(int count)
	{
		if (count <= 0 || bytes.Length - carriage - count < 0)
			return null;

		byte[] result = new byte[count];

		if (result == null)
			return null;

		Array.Copy(bytes, carriage, result, 0, count);
		carriage += count;

		return result;
	}

	public byte PopByte()
	{
		byte result = bytes[carriage];
		++carriage;

		return result;
	}

	public int PopInt()
	{
		int result = BitConverter.ToInt32(bytes, carriage);
		carriage += 4;

		return result;
	}

	public float PopFloat()
	{
		float result = BitConverter.ToSingle(bytes, carriage);
		carriage += 4;

		return result;
	}

	public string PopString(int count)
	{
		string result = Encoding.UTF8.GetString(bytes, carriage, count);
		carriage += count;

		return result;
	}
};
