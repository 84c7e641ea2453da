/*
 * Describes one armor module, identified as gun, turret, hull or chassis, by a position, a turret
 * rotation range, optional pitch tables and an array of armor groups. It can turn the module into
 * a scene object or into bytes. Create validates the input and builds an instance. Instantiate
 * loads a prefab and has each ArmorGroup build a child under it, choosing each child's color from
 * thickness-to-color tables. There are two binary layouts: ToByteArray picks the writer from the
 * version field, and FromByteArray or FromByteArrayReader read the leading version int to choose
 * the matching reader. The thickness and screen queries scan the same armorGroup array that the
 * readers fill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using static DevDebug;


public class ArmorModule
{
	/// <summary>
	/// Order matters: an identifier's index in this array is the single byte the serializers write.
	/// Reordering or inserting entries changes how stored data is read back.
	/// </summary>
	public static string[] validIdentifier = { "Gun", "Turret", "Hull", "Chassis" };

	/// <summary>
	/// Selects the byte layout: ToByteArray uses the v0 layout for 0 and the v1 layout for any
	/// other value. Create keeps the pitch tables only when the version is 1 or more.
	/// </summary>
	public int version;

	string identifier_;
	public string identifier { get { return identifier_; } }

	public Vector3 position;
	public FloatRange turretRot;

	/// <summary>
	/// Float-to-float pitch tables, null when absent. An empty table written by the v1 writer reads
	/// back as null because its stored count is 0.
	/// </summary>
	public Dictionary<float, float> minPitches;
	public Dictionary<float, float> maxPitches;

	/// <summary>
	/// After a v1 read this may hold null entries, where a stored size of 0 or less stands for a
	/// missing group. HasScreen and ToByteArray_v1 skip such entries, and Instantiate stops and
	/// returns null at the first one.
	/// </summary>
	ArmorGroup[] armorGroup;


	/// <summary>
	/// Private, so instances come only from Create or the byte readers, which fill the fields
	/// directly.
	/// </summary>
	private ArmorModule()
	{ }


	public static string id_Gun { get { return validIdentifier[0]; } } // "Gun"
	public static string id_Turret { get { return validIdentifier[1]; } } // "Turret"
	public static string id_Hull { get { return validIdentifier[2]; } } // "Hull"
	public static string id_Chassis { get { return validIdentifier[3]; } } // "Chassis"

	/// <summary>
	/// Logs and returns null when the identifier is not in validIdentifier or the group array is
	/// null. The array is stored by reference, not copied. For version 0 the pitch arguments are
	/// ignored and minPitches and maxPitches stay null.
	/// </summary>
	public static ArmorModule Create(string identifier, ArmorGroup[] armorGroups, Vector3 position, FloatRange turretRot, Dictionary<float, float> minPitches, Dictionary<float, float> maxPitches, int version)
	{
		if (!IsIdentifierValid(identifier))
		{
			Log("ERROR: Invalid identifier.");
			return null;
		}

		if (armorGroups == null)
		{
			Log("ERROR: Armor groups array is null.");
			return null;
		}

		ArmorModule result = new ArmorModule();

		if (result == null)
		{
			Log("ERROR: Out of memory.");
			return null;
		}

		result.identifier_ = identifier;
		result.armorGroup = armorGroups;
		result.position = position;
		result.turretRot = turretRot;
		result.version = version;

		if (result.version >= 1)
		{
            result.minPitches = minPitches;
            result.maxPitches = maxPitches;
		}

        return result;
	}

	/// <summary>
	/// Places a new instance of the DefaultArmorModule prefab at position, names and tags it by
	/// identifier, then has every armor group instantiate itself under it. armorColor[i] must
	/// belong to armorThickness[i] and screenColor[i] to screenThickness[i]; the length check
	/// enforces only the counts. Any failure logs and returns null.
	/// </summary>
	public GameObject Instantiate(Color32 trackColor, Color[] armorColor, Color[] screenColor, float[] armorThickness, float[] screenThickness)
	{
		if (armorColor == null || screenColor == null || armorThickness == null || screenThickness == null || armorColor.Length != armorThickness.Length || screenColor.Length != screenThickness.Length)
		{
			Log("ERROR: Passed arg(s) is/are null or invalid.");
			return null;
		}

		GameObject proto = Resources.Load<GameObject>("Prefabs/DefaultArmorModule");

		if (proto == null)
		{
			Log("ERROR: Failed to load prefab.");
			return null;
		}

		GameObject result = UnityEngine.Object.Instantiate(proto, position, Quaternion.identity);

		if (result == null)
		{
			Log("ERROR: Failed to instantiate prefab.");
			return null;
		}

		if (identifier_ != null)
		{
			result.name = identifier_;
			result.tag = identifier_;
		}

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			ArmorGroup currGroup = armorGroup[i];

			if (currGroup == null)
			{
				Log("ERROR: Armor group " + i + " is null.");
				return null;
			}

			// A group with a null identifier keeps this default Color32.
			Color32 color = new Color32();

			if (currGroup.identifier != null)
			{
				// Every track group takes the single track color, whatever its thickness.
				if (currGroup.identifier == "track")
				{
					color = trackColor;
				}
				else if (currGroup.identifier == "spaced")
				{
					// Matching uses exact float equality: a group of thickness 20 takes
					// screenColor[k] only when screenThickness[k] is exactly 20. The table must
					// therefore hold the same values the groups carry.
					int colorIndex = Array.IndexOf<float>(screenThickness, currGroup.thickness);

					// For a zero-based array GetLowerBound(0) - 1 is -1, which is what
					// Array.IndexOf returns when the thickness is absent.
					if (colorIndex != screenThickness.GetLowerBound(0) - 1)
					{
						color = screenColor[colorIndex];
					}
					else
					{
						// if these happen, something went wrong
						color = Color.cyan;
					}
				}
				else
				{
					// Any other identifier counts as main armor and is looked up in armorThickness
					// the same way, with black as the fallback.
					int colorIndex = Array.IndexOf<float>(armorThickness, currGroup.thickness);

					if (colorIndex != armorThickness.GetLowerBound(0) - 1)
					{
						color = armorColor[colorIndex];
					}
					else
					{
						// if these happen, something went wrong
						color = Color.black;
					}
				}
			}

			// Each group receives its color, the new root's transform and the module's position,
			// not a position of its own.
			GameObject armorGroupInstance = currGroup.Instantiate(color, result.transform, position);

			if (armorGroupInstance == null)
			{
				Log("ERROR: Failed to instantiate armor group game object.");
				return null;
			}
		}

		return result;
	}

	/// <summary>
	/// Plain membership test; Create relies on it to reject unknown identifiers.
	/// </summary>
	public static bool IsIdentifierValid(string identifier)
	{
		return ArrayHelper.Contains(validIdentifier, identifier);
	}

	/// <summary>
	/// Writes the identifier's index in validIdentifier into b and returns true; "Hull" yields 2.
	/// Returns false and leaves b unchanged when the identifier is null or not listed.
	/// </summary>
	bool IdentifierToByte(ref byte b)
	{
		if (identifier_ == null)
		{
			return false;
		}

		int index = Array.IndexOf(validIdentifier, identifier_);

		if (index == validIdentifier.GetLowerBound(0) - 1)
		{
			return false;
		}

		b = (byte)index;

		return true;
	}

	/// <summary>
	/// Returns null for an index outside 0 to 3 instead of throwing.
	/// </summary>
	public static string GetValidIdentifier(int idx)
	{
		if (idx < 0 || idx >= validIdentifier.Length)
		{
			return null;
		}

		return validIdentifier[idx];
	}

	/// <summary>
	/// Inverse of IdentifierToByte: byte 1 gives "Turret", and any byte of 4 or more gives null.
	/// </summary>
	static string ByteToIdentifier(byte b)
	{
		int index = b;

		if (index >= validIdentifier.Length)
		{
			return null;
		}

		return validIdentifier[index];
	}

	/// <summary>
	/// Only version 0 uses the old layout; every other version, including negative ones, is written
	/// in the v1 layout.
	/// </summary>
	public byte[] ToByteArray()
	{
		if (version == 0)
		{
			return ToByteArray_v0();
		}
		else
		{
			return ToByteArray_v1();
		}
	}

	/// <summary>
	/// A null array, or one shorter than 4 bytes, makes BitConverter throw here. Any nonzero
	/// version goes to the v1 reader.
	/// </summary>
	public static ArmorModule FromByteArray(byte[] b)
	{
		int version = BitConverter.ToInt32(b, 0);

		if (version == 0)
		{
			return FromByteArray_v0(b);
		}
		else
		{
			return FromByteArray_v1(b);
		}
	}

	/// <summary>
	/// v0 layout, in order: version int, turret rotation, identifier byte, group count int,
	/// position, one int size per group, then the group blobs back to back. The first pass collects
	/// every blob and its size so that the whole size table can be written before the blobs. A null
	/// group or a failed group serialization returns null.
	/// </summary>
	public byte[] ToByteArray_v0()
	{
		ByteContainer ctr = ByteContainer.Create();

		if (ctr == null)
		{
			return null;
		}

		ctr.Push(version.ToByteArray());
		ctr.Push(turretRot.ToByteArray());

		byte identifier = 0;

		if (!IdentifierToByte(ref identifier))
		{
			return null;
		}

		ctr.Push(identifier);

		if (armorGroup == null)
		{
			return null;
		}

		ctr.Push(armorGroup.Length.ToByteArray());
		ctr.Push(position.ToByteArray());

		int[] sizes = new int[armorGroup.Length];
		byte[][] groupArray = new byte[armorGroup.Length][];

		if (groupArray == null)
		{
			return null;
		}

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			if (armorGroup[i] == null)
			{
				return null; ;
			}

			groupArray[i] = armorGroup[i].ToByteArray();

			if (groupArray[i] == null)
			{
				return null;
			}

			sizes[i] = groupArray[i].Length;
		}

		// The size table has to precede the blobs, because FromByteArray_v0 uses these sizes to
		// cut the blob region apart.
		ctr.Push(sizes.ToByteArray());

		// main array
		for (int i = 0; i < armorGroup.Length; ++i)
		{
			ctr.Push(groupArray[i]);
		}

		return ctr.GetBytes();
	}

	/// <summary>
	/// Reads an int count at idx, then count float key/value pairs, and reports the bytes consumed
	/// in readBytesCount: 4 plus 8 per pair, so 3 pairs give 28. A count of 0, or of 100 or more,
	/// returns null with readBytesCount 4. A repeated key makes Dictionary.Add throw.
	/// </summary>
	static Dictionary<float, float> ReadDictionary(byte[] b, int idx, out int readBytesCount)
	{
		readBytesCount = 0;

		int count = BitConverter.ToInt32(b, idx);
		idx += 4;
		readBytesCount += 4;

		Debug.Log("count: " + count);

		if (count == 0)
		{
			return null;
		}

		if (count >= 100)
		{
			Debug.Log("count >= 100");
			return null;
		}

		Dictionary<float, float> result = new Dictionary<float, float>(count);

		if (result == null)
		{
			return null;
		}

		for (int i = 0; i < count; ++i)
		{
			float key = BitConverter.ToSingle(b, idx);
			idx += 4;
			readBytesCount += 4;

			float value = BitConverter.ToSingle(b, idx);
			idx += 4;
			readBytesCount += 4;

			result.Add(key, value);
		}

		return result;
	}

    /// <summary>
    /// v1 layout, in order: version int, identifier byte, position, turret rotation, min and max
    /// pitch tables each as a count followed by pairs, group count, then each group as its byte
    /// size followed by its bytes. A null group is written as size 0 with no bytes, which both v1
    /// readers turn back into a null entry. Returns null when the identifier has no byte or a group
    /// cannot be serialized.
    /// </summary>
    public byte[] ToByteArray_v1()
    {
        ByteContainer ctr = ByteContainer.Create();

        if (ctr == null)
        {
            return null;
        }

        ctr.Push(version.ToByteArray());

        byte identifier = 0;

        if (!IdentifierToByte(ref identifier))
        {
            return null;
        }

        ctr.Push(identifier);
        ctr.Push(position.ToByteArray());
        ctr.Push(turretRot.ToByteArray());

        // A null table is written as count 0, the same as an empty one.
        ctr.Push(minPitches);
        ctr.Push(maxPitches);

        ctr.Push(armorGroup.Length);

        for (int i = 0; i < armorGroup.Length; ++i)
        {
            if (armorGroup[i] == null)
            {
                ctr.Push(0);
                continue;
            }

            byte[] groupAr = armorGroup[i].ToByteArray();

            if (groupAr == null)
            {
                return null;
            }

            ctr.Push(groupAr.Length);
            ctr.Push(groupAr);
        }

        return ctr.GetBytes();
    }

    /// <summary>
    /// Reads the v1 layout from the start of b. Unlike the v0 readers, it does not check the
    /// identifier, so an unknown byte leaves identifier null instead of failing.
    /// </summary>
    public static ArmorModule FromByteArray_v1(byte[] b)
    {
        if (b == null)
        {
            return null;
        }

        ByteArrayReader bar = new ByteArrayReader(b);

        if (!bar.IsValid)
        {
            return null;
        }

        ArmorModule result = new ArmorModule();

        if (result == null)
        {
            return null;
        }

        result.version = bar.ReadInt();

        result.identifier_ = ByteToIdentifier(bar.ReadByte());

        result.position = bar.ReadVector3();
        result.turretRot = bar.ReadFloatRange();

        int minPitchesCount = bar.ReadInt();

        // A count of 0 means the writer had a null or empty table, and both read back as null.
        if (minPitchesCount != 0)
        {
            result.minPitches = bar.ReadDictionary(minPitchesCount);
        }
        else
        {
            result.minPitches = null;
        }

        int maxPitchesCount = bar.ReadInt();

        if (maxPitchesCount != 0)
        {
            result.maxPitches = bar.ReadDictionary(maxPitchesCount);
        }
        else
        {
            result.maxPitches = null;
        }

        int armorGroupCount = bar.ReadInt();
        result.armorGroup = new ArmorGroup[armorGroupCount];

        for (int i = 0; i < armorGroupCount; ++i)
        {
            int groupSize = bar.ReadInt();

            // Size 0 marks a group that was written as null. A positive size bounds exactly how
            // many bytes go to ArmorGroup.FromByteArray.
            if (groupSize <= 0)
            {
                result.armorGroup[i] = null;
                continue;
            }

            byte[] groupAr = bar.ReadByteArray(groupSize);

            result.armorGroup[i] = ArmorGroup.FromByteArray(groupAr);
        }

        return result;
    }

    /// <summary>
    /// Reads a module embedded in a larger buffer. The reader is passed by ref so the caller's
    /// carriage ends just past this module. Unlike FromByteArray, this accepts only versions 0 and
    /// 1 and logs and returns null for any other.
    /// </summary>
    public static ArmorModule FromByteArrayReader(ref ByteArrayReader reader)
    {
        if (!reader.IsValid)
        {
            return null;
        }

        // PeekInt does not advance, so the chosen reader reads the version again as its first
        // field.
        int version = reader.PeekInt();

        if (version == 0)
        {
            return FromByteArrayReader_v0(ref reader);
        }
        else if (version == 1)
        {
            return FromByteArrayReader_v1(ref reader);
        }
        else
        {
            DevDebug.Log("ERROR: Invalid armor module version: " + version + ".");
            return null;
        }
    }

    /// <summary>
    /// Reads the v0 layout at the reader's carriage. A second reader, starting past the size table,
    /// parses the group blobs one after another. The main reader walks the sizes only to stay in
    /// step and ignores their values. Example: from carriage 0 with 3 groups, the header fills
    /// bytes 0 to 28, the sizes fill 29 to 40, and barAgs starts at 41.
    /// </summary>
    static ArmorModule FromByteArrayReader_v0(ref ByteArrayReader reader)
	{
		if (!reader.IsValid)
		{
			return null;
		}

		ArmorModule result = new ArmorModule();

		// version
		result.version = reader.ReadInt();

		// turret rot
		result.turretRot = reader.ReadFloatRange();

		// identifier
		result.identifier_ = ByteToIdentifier(reader.ReadByte());

		// An identifier byte of 4 or more rejects the whole module.
		if(result.identifier_ == null)
		{
			return null;
		}

		// armor group count
		int armorGroupCount = reader.ReadInt();

		// position
		result.position = reader.ReadVector3();

		// main array, located after the armor group sizes
		{
			// ByteArrayReader is a struct, so barAgs has a carriage of its own, independent of
			// reader.
			ByteArrayReader barAgs = new ByteArrayReader(reader.Bytes, reader.Carriage + 4 * armorGroupCount);
			result.armorGroup = new ArmorGroup[armorGroupCount];

			for (int i = 0; i < armorGroupCount; ++i)
			{
				// armor group size
				reader.ReadInt();
				result.armorGroup[i] = ArmorGroup.FromByteArrayReader(ref barAgs);
			}

			// Moves the caller's reader to just after the last blob, past both the size table it
			// walked and the blobs barAgs consumed.
			reader.Carriage = barAgs.Carriage;
		}

		return result;
	}

    /// <summary>
    /// Reads the v1 layout in place. The stored group size is only tested for 0 or less. For a
    /// positive size, ArmorGroup.FromByteArrayReader parses the group from the following bytes and
    /// advances reader itself.
    /// </summary>
    static ArmorModule FromByteArrayReader_v1(ref ByteArrayReader reader)
    {
        if (!reader.IsValid)
        {
            return null;
        }

        ArmorModule result = new ArmorModule();

        if (result == null)
        {
            return null;
        }

        result.version = reader.ReadInt();

        result.identifier_ = ByteToIdentifier(reader.ReadByte());

        result.position = reader.ReadVector3();
        result.turretRot = reader.ReadFloatRange();

        int minCount = reader.ReadInt();

        if (minCount != 0)
        {
            result.minPitches = reader.ReadDictionary(minCount);
        }
        else
        {
            result.minPitches = null;
        }

        int maxCount = reader.ReadInt();

        if (maxCount != 0)
        {
            result.maxPitches = reader.ReadDictionary(maxCount);
        }
        else
        {
            result.maxPitches = null;
        }

        int groupCount = reader.ReadInt();
        result.armorGroup = new ArmorGroup[groupCount];

        for (int i = 0; i < groupCount; ++i)
        {
            int size = reader.ReadInt();

            if (size <= 0)
            {
                result.armorGroup[i] = null;
                continue;
            }

            result.armorGroup[i] = ArmorGroup.FromByteArrayReader(ref reader);
        }

        return result;
    }

	/// <summary>
	/// Reads the v0 layout from a standalone array using fixed field widths: 4 for version, 8 for
	/// turret rotation, 1 for identifier, 4 for group count and 12 for position, 29 header bytes in
	/// all.
	/// </summary>
	public static ArmorModule FromByteArray_v0(byte[] b)
	{
		if (b == null)
		{
			return null;
		}

		ArmorModule result = new ArmorModule();

		if (result == null)
		{
			return null;
		}

		int versionSize = 4;
		int turretRotSize = 8;
		int identifierSize = 1;
		int armorGroupCountSize = 4;
		int positionSize = 3 * 4;

		byte[][] headerArray = ArrayHelper.Split(0, b, versionSize, turretRotSize, identifierSize, armorGroupCountSize, positionSize);

		if (headerArray == null)
		{
			return null;
		}

		result.version = BitConverter.ToInt32(headerArray[0], 0); // version
		result.turretRot = FloatRange.FromByteArray(headerArray[1]);
		result.identifier_ = ByteToIdentifier(headerArray[2][0]);

		if (result.identifier_ == null)
		{
			return null;
		}

		int armorGroupCount = BitConverter.ToInt32(headerArray[3], 0);
		result.position = headerArray[4].ToVector3();

		int groupSizesArraySize = 4 * armorGroupCount;
		// The same 29 bytes as the widths above, summed in a different order; the size table
		// starts right after them.
		int headerSize = 1 + 4 + 12 + 4 + 8;
		// Everything after the size table counts as blob data. Example: two groups of 100 and 50
		// bytes in a 187-byte array give 187 - 29 - 8 = 150.
		int mainArraySize = b.Length - headerSize - groupSizesArraySize;

		byte[][] sizeAndMainSplit = ArrayHelper.Split(headerSize, b, groupSizesArraySize, mainArraySize);

		if (sizeAndMainSplit == null)
		{
			return null;
		}

		int[] armorGroupSizes = sizeAndMainSplit[0].ToIntArray();
		result.armorGroup = new ArmorGroup[armorGroupCount];

		if (armorGroupSizes == null || result.armorGroup == null)
		{
			return null;
		}

		// Running offset into the blob region. Each group is copied out by its size from the
		// table, so the sizes must add up in order.
		int idxTracker = 0;
		for (int i = 0; i < armorGroupCount; ++i)
		{
			int currSize = armorGroupSizes[i];
			byte[] groupArray = new byte[currSize];

			if (groupArray == null)
			{
				return null;
			}

			Array.Copy(sizeAndMainSplit[1], idxTracker, groupArray, 0, currSize);

			result.armorGroup[i] = ArmorGroup.FromByteArray(groupArray);

			if (result.armorGroup[i] == null)
			{
				return null;
			}

			idxTracker += currSize;
		};

		return result;
	}

	/// <summary>
	/// Sums trianglesCount over all groups; the result is 0 for an empty array.
	/// </summary>
	public int GetTotalTrianglesCount()
	{
		int result = 0;

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			result += armorGroup[i].trianglesCount;
		}

		return result;
	}

	/// <summary>
	/// Smallest thickness over every group of any identifier, tracks and screens included. Stays
	/// positive infinity when there are no groups.
	/// </summary>
	public float GetMinThickness()
	{
		float result = float.PositiveInfinity;

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			if (armorGroup[i].thickness < result)
			{
				result = armorGroup[i].thickness;
			}
		}

		return result;
	}

	/// <summary>
	/// Largest thickness over every group; stays negative infinity when there are no groups.
	/// </summary>
	public float GetMaxThickness()
	{
		float result = float.NegativeInfinity;

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			if (armorGroup[i].thickness > result)
			{
				result = armorGroup[i].thickness;
			}
		}

		return result;
	}

	/// <summary>
	/// Counts only groups whose identifier is "spaced". The result stays positive infinity for a
	/// module without a screen, which HasScreen can check first.
	/// </summary>
	public float GetMinScreenThickness()
	{
		float result = float.PositiveInfinity;

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			if (armorGroup[i].identifier != "spaced")
			{
				continue;
			}

			if (armorGroup[i].thickness < result)
			{
				result = armorGroup[i].thickness;
			}
		}

		return result;
	}

	/// <summary>
	/// Screen-only maximum; stays negative infinity when no group is "spaced".
	/// </summary>
	public float GetMaxScreenThickness()
	{
		float result = float.NegativeInfinity;

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			if (armorGroup[i].identifier != "spaced")
			{
				continue;
			}

			if (armorGroup[i].thickness > result)
			{
				result = armorGroup[i].thickness;
			}
		}

		return result;
	}

	/// <summary>
	/// Collects the distinct thicknesses of groups whose identifier is among identifiers, in
	/// first-seen order, comparing floats exactly. Example: groups "track" 5, "spaced" 10, "track"
	/// 5 queried with "track" give [5]. With no arguments the list is empty.
	/// </summary>
	public List<float> GetUniqueThicknessList(params string[] identifiers)
	{
		List<float> result = new List<float>();

		if (result == null)
		{
			return null;
		}

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			int index = Array.IndexOf(identifiers, armorGroup[i].identifier);

			if (index == -1)
			{
				continue;
			}

			if (result.Contains(armorGroup[i].thickness))
			{
				continue;
			}

			result.Add(armorGroup[i].thickness);
		}

		return result;
	}

	/// <summary>
	/// Returns true at the first non-null "spaced" group. A null array gives false, and null
	/// entries are skipped.
	/// </summary>
	public bool HasScreen()
	{
		if (armorGroup == null)
		{
			return false;
		}

		for (int i = 0; i < armorGroup.Length; ++i)
		{
			if (armorGroup[i] == null)
			{
				continue;
			}

			if (armorGroup[i].identifier == "spaced")
			{
                return true;
			}
		}

		return false;
	}
}
