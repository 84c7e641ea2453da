/*
 * Converts between tank names and folder-safe names. ShortTankNameToFolder replaces each text
 * element that is in invalidString with "{index}". FolderToShortTankName turns each "{index}" back
 * into that entry. A lone brace, a bad number or an out-of-range index makes the reverse
 * conversion return null. Both directions share one static buffer.
 */
using System.Text;
using System.Globalization;

public static class IOHelper
{
    // These illegal characters are defined by the current Windows file system and can't be used as a file or folder name.
    // Source: https://msdn.microsoft.com/en-us/library/windows/desktop/aa365247(v=vs.85).aspx#naming_conventions
    // The braces that mark a replacement follow them, so a name's own braces are replaced too.
    private static string[] invalidString = new string[]
    {
        "\0", "\u0001", "\u0002", "\u0003", "\u0004",
        "\u0005", "\u0006", "\a", "\b", "\t", "\n",
        "\v", "\f", "\r", "\u000E", "\u000F", "\u0010",
        "\u0011", "\u0012", "\u0013", "\u0014", "\u0015",
        "\u0016", "\u0017", "\u0018", "\u0019", "\u001A",
        "\u001B", "\u001C", "\u001D", "\u001E", "\u001F",
        ":", "*", "?", "\\", "/", "\"", "<", ">", "|", ".", "{", "}"
    };
    /// <summary>
    /// Both conversions use this one buffer and clear it at the start. Each result is taken out
    /// with ToString before the next conversion can reuse it.
    /// </summary>
    private static StringBuilder strBuilder = new StringBuilder(128);

    // Заменяет подстроки "{число}" обратно на соответствующие символы из invalidString.
    public static string FolderToShortTankName(string folder)
    {
        if (folder == null) return null;
        strBuilder.Clear();
        for (int i = 0, end = folder.Length; i < end; ++i)
        {
            char curChar = folder[i];
            switch (curChar)
            {
                case '{':
                    {
                        // Searches from the character after '{', so the first following '}' closes
                        // the code, e.g. "{36}" spans from i to i+3.
                        int next = folder.IndexOf('}', i + 1);
                        if (next == -1) return null;

                        int number;
                        // The digits lie strictly between the braces, inclusive range i+1..next-1.
                        // For "{}" that range is empty (start > end), so the parse fails and the
                        // whole name is rejected.
                        if (!TrySubstringToInt(folder, i + 1, next - 1, out number)) return null;
                        // Valid indices are 0 to invalidString.Length-1. A negative or too-large
                        // number such as "{-1}" or "{99}" cannot name an entry.
                        if (number < 0 || number >= invalidString.Length) return null;
                        strBuilder.Append(invalidString[number]);
                        // Jumps to the closing brace; the loop's ++i then resumes just after it.
                        // Example: "T-34{36}85" decodes to "T-34/85".
                        i = next;

                    }
                    break;
                // Encoding always writes a name's own '}' as a numbered code, so a bare '}'
                // outside a code cannot come from ShortTankNameToFolder.
                case '}':
                    return null;
                default:
                    strBuilder.Append(curChar);
                    break;
            }
        }

        return strBuilder.ToString();
    }

    /// <summary>
    /// Parses str[start..end], both ends inclusive, from the last digit backwards. Each step
    /// multiplies the place value by 10, e.g. "36" gives 6*1 + 3*10 = 36.
    /// </summary>
    private static bool TrySubstringToInt(string str, int start, int end, out int result)
    {
        result = 0;
        if (str == null || start < 0 || start > end || end >= str.Length) return false;

        int mult = 1;
        for (int i = end; i >= start; --i)
        {
            int digit = 0;
            if (!TryParseInt32(str[i], out digit))
            {
                // A non-digit is allowed only at the first position, and only as a sign. '-'
                // negates the digits collected so far; any other character there fails.
                if (i == start)
                {
                    if (str[i] == '-') result = -result;
                    else if (str[i] != '+') return false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            result += digit * mult;
            mult *= 10;
        }
        return true;
    }

    private static bool TryParseInt32(char value, out int result)
    {
        result = 0;
        if (value < '0' || value > '9') return false;
        result = value - '0';
        return true;
    }

    // Символы имени, недопустимые в имени файлов/папок на windows-машине,
    // меняются на подстроку "{число}" (см. invalidString).
    public static string ShortTankNameToFolder(string tankName)
    {
        if (tankName == null) return null;

        strBuilder.Clear();
        // Works on text elements rather than chars, so a surrogate pair or combining sequence is
        // compared as one unit. Only single-character elements can equal an entry of
        // invalidString.
        TextElementEnumerator textElemEnum = StringInfo.GetTextElementEnumerator(tankName);
        if (textElemEnum == null) return null;
        while (textElemEnum.MoveNext())
        {
            string textElement = textElemEnum.GetTextElement();
            int indexOfInvalidString = IndexOf(invalidString, textElement);
            if (indexOfInvalidString == -1)
            {
                strBuilder.Append(textElement);
            }
            else
            {
                // ':' is entry 32 and '/' is entry 36, so "A:B/C" becomes "A{32}B{36}C".
                strBuilder.Append('{');
                strBuilder.Append(indexOfInvalidString);
                strBuilder.Append('}');
            }
        } 

        return strBuilder.ToString();
    }

    /// <summary>
    /// Linear search with ordinal string equality; returns the first matching index or -1.
    /// </summary>
    private static int IndexOf(string[] array, string value)
    {
        int count = array.Length;
        for (int i = 0; i < count; i++)
        {
            if (array[i] == value)
            {
                return i;
            }
        }
        return -1;
    }
}
