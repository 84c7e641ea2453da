/*
 * Byte substitution over a fixed 256-entry table, with string wrappers that go through UTF-8 and
 * Base64. Encrypt(string) turns text into UTF-8 bytes, replaces each byte by the table entry at
 * that byte's value, Base64-encodes the result and swaps '/' for '-'; Decrypt(string) undoes each
 * step in the opposite order. The byte-array overloads do the substitution itself and keep the
 * input length unchanged. All methods are static and share only the table.
 */
using System;
using System.Text;

public class SimpleCrypter
{
  /// <summary>
  /// Lookup table indexed by a plaintext byte value from 0 to 255, so every possible byte has an
  /// entry and no index can fall outside it. Decrypt reads it backwards, so changing any entry
  /// changes both directions and makes earlier encrypted strings decode differently.
  /// </summary>
  private static byte[] cryptSet = new byte[256]
  {
    byte.MaxValue,
    (byte) 222,
    (byte) 56,
    (byte) 224,
    (byte) 81,
    (byte) 207,
    (byte) 117,
    (byte) 133,
    (byte) 247,
    (byte) 78,
    (byte) 141,
    (byte) 121,
    (byte) 111,
    (byte) 10,
    (byte) 178,
    (byte) 244,
    (byte) 252,
    (byte) 147,
    (byte) 231,
    (byte) 94,
    (byte) 229,
    (byte) 41,
    (byte) 26,
    (byte) 214,
    (byte) 106,
    (byte) 74,
    (byte) 53,
    (byte) 238,
    (byte) 110,
    (byte) 48,
    (byte) 128,
    (byte) 193,
    (byte) 171,
    (byte) 246,
    (byte) 40,
    (byte) 86,
    (byte) 150,
    (byte) 168,
    (byte) 124,
    (byte) 45,
    (byte) 21,
    (byte) 219,
    (byte) 63,
    (byte) 144,
    (byte) 39,
    (byte) 24,
    (byte) 2,
    (byte) 89,
    (byte) 76,
    (byte) 148,
    (byte) 85,
    (byte) 216,
    (byte) 213,
    (byte) 32,
    (byte) 233,
    (byte) 79,
    (byte) 179,
    (byte) 167,
    (byte) 186,
    (byte) 58,
    (byte) 136,
    (byte) 131,
    (byte) 35,
    (byte) 129,
    (byte) 254,
    (byte) 172,
    (byte) 209,
    (byte) 95,
    (byte) 108,
    (byte) 211,
    (byte) 105,
    (byte) 17,
    (byte) 54,
    (byte) 132,
    (byte) 87,
    (byte) 98,
    (byte) 218,
    (byte) 126,
    (byte) 135,
    (byte) 8,
    (byte) 13,
    (byte) 153,
    (byte) 130,
    (byte) 232,
    (byte) 30,
    (byte) 220,
    (byte) 97,
    (byte) 99,
    (byte) 9,
    (byte) 198,
    (byte) 191,
    (byte) 217,
    (byte) 202,
    (byte) 204,
    (byte) 227,
    (byte) 55,
    (byte) 93,
    (byte) 226,
    (byte) 16,
    (byte) 68,
    (byte) 235,
    (byte) 199,
    (byte) 164,
    (byte) 75,
    (byte) 210,
    (byte) 140,
    (byte) 112,
    (byte) 36,
    (byte) 77,
    (byte) 18,
    (byte) 122,
    (byte) 69,
    (byte) 0,
    (byte) 103,
    (byte) 139,
    (byte) 107,
    (byte) 225,
    (byte) 12,
    (byte) 23,
    (byte) 208,
    (byte) 181,
    (byte) 146,
    (byte) 189,
    (byte) 243,
    (byte) 165,
    (byte) 166,
    (byte) 159,
    (byte) 19,
    (byte) 188,
    (byte) 100,
    (byte) 125,
    (byte) 145,
    (byte) 173,
    (byte) 212,
    (byte) 253,
    (byte) 62,
    (byte) 234,
    (byte) 236,
    (byte) 170,
    (byte) 59,
    (byte) 52,
    (byte) 175,
    (byte) 251,
    (byte) 192,
    (byte) 138,
    (byte) 250,
    (byte) 184,
    (byte) 187,
    (byte) 239,
    (byte) 96,
    (byte) 5,
    (byte) 101,
    (byte) 22,
    (byte) 92,
    (byte) 203,
    (byte) 223,
    (byte) 57,
    (byte) 15,
    (byte) 134,
    (byte) 155,
    (byte) 249,
    (byte) 161,
    (byte) 242,
    (byte) 127,
    (byte) 221,
    (byte) 4,
    (byte) 183,
    (byte) 72,
    (byte) 66,
    (byte) 27,
    (byte) 83,
    (byte) 174,
    (byte) 195,
    (byte) 70,
    (byte) 67,
    (byte) 46,
    (byte) 38,
    (byte) 185,
    (byte) 90,
    (byte) 64,
    (byte) 34,
    (byte) 119,
    (byte) 109,
    (byte) 123,
    (byte) 49,
    (byte) 156,
    (byte) 80,
    (byte) 196,
    (byte) 120,
    (byte) 91,
    (byte) 84,
    (byte) 152,
    (byte) 154,
    (byte) 143,
    (byte) 113,
    (byte) 6,
    (byte) 245,
    (byte) 200,
    (byte) 248,
    (byte) 37,
    (byte) 60,
    (byte) 240,
    (byte) 31,
    (byte) 149,
    (byte) 237,
    (byte) 206,
    (byte) 25,
    (byte) 197,
    (byte) 163,
    (byte) 115,
    (byte) 50,
    (byte) 11,
    (byte) 47,
    (byte) 118,
    (byte) 162,
    (byte) 157,
    (byte) 14,
    (byte) 28,
    (byte) 190,
    (byte) 114,
    (byte) 137,
    (byte) 71,
    (byte) 169,
    (byte) 51,
    (byte) 33,
    (byte) 104,
    (byte) 1,
    (byte) 176,
    (byte) 205,
    (byte) 151,
    (byte) 160,
    (byte) 230,
    (byte) 102,
    (byte) 194,
    (byte) 228,
    (byte) 158,
    (byte) 180,
    (byte) 3,
    (byte) 177,
    (byte) 7,
    (byte) 82,
    (byte) 61,
    (byte) 201,
    (byte) 20,
    (byte) 42,
    (byte) 215,
    (byte) 43,
    (byte) 241,
    (byte) 65,
    (byte) 44,
    (byte) 29,
    (byte) 142,
    (byte) 88,
    (byte) 116,
    (byte) 73,
    (byte) 182
  };

  public static string Encrypt(string value)
  {
    // Null and empty input both give null, not an empty string, so a round trip of "" returns
    // null.
    if (string.IsNullOrEmpty(value))
      return null;
    byte[] encrypted = Encrypt(Encoding.UTF8.GetBytes(value));
    if (encrypted == null)
      return null;
    // Base64 output takes 4 characters per started group of 3 bytes, padded with '='; for example
    // 5 UTF-8 bytes become 8 characters.
    string base64String = Convert.ToBase64String(encrypted);
    if (base64String == null)
      return null;
    // Only '/' is replaced; '+' and '=' remain in the output, and Decrypt expects the same '-'
    // substitution.
    return base64String.Replace('/', '-');
  }

  public static string Decrypt(string value)
  {
    if (string.IsNullOrEmpty(value))
      return null;
    // Turns '-' back into '/' before decoding; Convert.FromBase64String throws a FormatException
    // on input that is not valid Base64 after this swap.
    string base64String = value.Replace('-', '/');
    if (base64String == null)
      return null;
    byte[] decrypted = Decrypt(Convert.FromBase64String(base64String));
    if (decrypted == null)
      return null;
    // Decoded bytes are read as UTF-8, the same encoding Encrypt used.
    return Encoding.UTF8.GetString(decrypted);
  }

  public static byte[] Encrypt(byte[] source)
  {
    if (source == null)
      return null;
    byte[] result = new byte[source.Length];
    if (result == null)
      return null;
    // Each output byte depends only on the input byte at the same position, so equal input bytes
    // always give equal output bytes.
    for (int index = 0; index < source.Length; ++index)
      result[index] = SimpleCrypter.cryptSet[source[index]];
    return result;
  }

  public static byte[] Decrypt(byte[] source)
  {
    if (source == null)
      return null;
    byte[] result = new byte[source.Length];
    if (result == null)
      return null;
    // Inverse lookup: Array.IndexOf scans the table linearly for the encrypted byte and takes the
    // first index holding it as the original value, so each byte costs up to 256 comparisons.
    for (int index = 0; index < source.Length; ++index)
      result[index] = (byte) Array.IndexOf<byte>(SimpleCrypter.cryptSet, source[index]);
    return result;
  }
}
