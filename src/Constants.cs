/*
 * Shared plain data types, enums and delegates used across the game: mesh and vertex records, gun
 * and turret descriptions, nation, kind and vehicle type codes, UI language, and store message and
 * response codes.
 */
using UnityEngine;

public struct ArmorData
{
}

public struct GunData
{
  public string name;
  public ArmorData[] armorData;
  public float gunThickness;
}

/// <summary>
/// Backed by a byte like NATION and TYPE, with UNKNOWN as the last member.
/// </summary>
public enum KIND : byte
{
  PREMIUM,
  STOCK,
  TOP,
  UNKNOWN,
}

public delegate void KeyboardInputCallback(string text);

public enum LANGUAGE
{
  RU,
  EN,
}

public struct MeshData
{
  public Vector3[] vertices;
  public int[] indices;
}

public enum NATION : byte
{
  USSR,
  GERMANY,
  USA,
  CHINA,
  FRANCE,
  UK,
  JAPAN,
  CZECHOSLOVAKIA,
  SWEDEN,
  POLAND,
  UNKNOWN,
}

/// <summary>
/// Named boolean constants, so a ricochet flag can be passed as RICOCHET.TRUE or RICOCHET.FALSE
/// instead of a bare literal.
/// </summary>
public static class RICOCHET
{
  public const bool TRUE = true;
  public const bool FALSE = false;
}

public enum STORE_MSG_TYPE
{
  PURCHASE_COMPLETE,
  PURCHASE_FAILURE,
  INIT_FAILURE,
}

public enum STORE_RESPONSE
{
  BOUGHT,
  NOT_BOUGHT,
  UNAVAILABLE,
}

public enum TYPE : byte
{
  LT,
  MT,
  HT,
  TD,
  SPG,
  UNKNOWN,
}

public struct TurretData
{
  public string name;
  public string[] gunFile;
  public string[] gunName;
  public ArmorData[] armorData;
}

public struct VertexStruct
{
  public string format;
  public float x;
  public float z;
  public float y;
  public uint n;
  public float u;
  public float v;
  public byte index_1;
  public byte index_2;
  public byte index_3;
  public byte indexB_1;
  public byte indexB_2;
  public byte indexB_3;
  public byte weight_1;
  public byte weight_2;
  public uint t;
  public uint bn;
}

public delegate void VoidDelegate(object obj);
