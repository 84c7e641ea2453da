/*
 * Describes an armour model by name, nation, type, level and kind, and writes and reads it as
 * bytes: an int byte length, the UTF-8 name, then nation, type, level and kind as one byte each.
 */
using System.Text;

public class ArmorModelDesc
{
    private const byte premium = 0;
    private const byte stock = 1;
    private const byte top = 2;

    public string name;
    public byte nationID;
    public byte typeID;
    public byte level;
    public KIND kind;

    public ArmorModelDesc(string name, byte nationID, byte typeID, byte internalLevel, KIND kind)
    {
        this.name = name;
        this.nationID = nationID;
        this.typeID = typeID;
        this.level = internalLevel;
        this.kind = kind;
    }

    /// <summary>
    /// Stores nation and type as their byte values, so the result matches the byte-based
    /// constructor.
    /// </summary>
    public ArmorModelDesc(string name, NATION nation, TYPE type, byte internalLevel, KIND kind)
    {
        this.name = name;
        this.nationID = (byte)nation;
        this.typeID = (byte)type;
        this.level = internalLevel;
        this.kind = kind;
    }

    public ArmorModelDesc()
    {
    }

    public byte[] ToByteArray()
    {
        ByteContainer container = ByteContainer.Create();
        if (container == null)
            return null;

        // The length prefix counts UTF-8 bytes, not characters, and FromByteArrayReader passes
        // that count to ReadString.
        byte[] nameBytes = Encoding.UTF8.GetBytes(this.name);
        if (nameBytes == null)
            return null;

        container.Push(nameBytes.Length.ToByteArray());
        container.Push(nameBytes);
        container.Push(nationID);
        container.Push(typeID);
        container.Push(level);
        container.Push(System.Convert.ToByte(kind));

        return container.GetBytes();
    }

    static public ArmorModelDesc FromByteArrayReader(ref ByteArrayReader reader)
    {
        if (!reader.IsValid)
            return null;

        ArmorModelDesc desc = new ArmorModelDesc();

        int nameLen = reader.ReadInt();
        desc.name = reader.ReadString(nameLen);

        desc.nationID = reader.ReadByte();
        desc.typeID = reader.ReadByte();
        desc.level = reader.ReadByte();
        desc.kind = (KIND)reader.ReadByte();

        return desc;
    }

    /// <summary>
    /// Copies every field into a new description; the name string is shared, as strings are
    /// immutable.
    /// </summary>
    public ArmorModelDesc GetClone()
    {
        return new ArmorModelDesc(name, nationID, typeID, level, kind);
    }

    public override string ToString()
    {
        return name + ", n: " + nationID + ", t: " + typeID + ", l: " + level + ", k: " +
            ((byte)kind).ToString();
    }
}
