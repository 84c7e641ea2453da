/*
 * Loads two resource text files once, in the static constructor, and keeps them as parallel lists
 * where index N in one is the translation of index N in the other. Translation in either direction
 * is a linear search in one list plus an index into the other. If loading fails, the lists stay
 * null and both methods return null.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
    /// <summary>
    /// Only the initial list capacity; more lines can still be added.
    /// </summary>
    private const int APPROXIMATE_UNIQUE_TANK_NAME_COUNT = 128;
    private static readonly List<string> phraseEn;
    private static readonly List<string> phraseRu;

    static Localization()
    {
        TextAsset textAssetEn = Resources.Load<TextAsset>("Localization/tank_names_en");
        TextAsset textAssetRu = Resources.Load<TextAsset>("Localization/tank_names_ru");
        if (textAssetEn == null || textAssetRu == null)
        {
            DevDebug.Log("ERROR: Failed to load text asset(s): 'Localization/tank_names_ru' and/or 'Localization/tank_names_en'.");
            return;
        }

        phraseEn = new List<string>(APPROXIMATE_UNIQUE_TANK_NAME_COUNT);
        phraseRu = new List<string>(APPROXIMATE_UNIQUE_TANK_NAME_COUNT);
        if (phraseEn == null || phraseRu == null)
        {
            DevDebug.Log("ERROR: Out of memory.");
            return;
        }

        StringReader strReaderEn = new StringReader(textAssetEn.text);
        StringReader strReaderRu = new StringReader(textAssetRu.text);
        if (strReaderEn == null || strReaderRu == null)
        {
            DevDebug.Log("ERROR: Failed to create StringReader(s).");
            return;
        }

        // Reads both files line by line in step, so the pairs stay aligned. Reading stops at the
        // end of the shorter file, and the longer file's extra lines are dropped.
        while (true)
        {
            string lineEn = strReaderEn.ReadLine();
            string lineRu = strReaderRu.ReadLine();
            if (lineEn == null || lineRu == null)
            {
                break;
            }
            // A name written the same in both languages is not stored, so translating it returns
            // null.
            if (lineEn == lineRu)
            {
                continue;
            }

            phraseEn.Add(lineEn);
            phraseRu.Add(lineRu);
        }

        // The text now lives in the lists, so the assets can be unloaded.
        Resources.UnloadAsset(textAssetEn);
        Resources.UnloadAsset(textAssetRu);
    }

    public static string TranslateToRu(string str)
    {
        if (str == null || phraseEn == null || phraseRu == null)
        {
            return null;
        }

        // If a name appears more than once, the first pair wins.
        int index = phraseEn.IndexOf(str);
        return index == -1 ? null : phraseRu[index];
    }

    public static string TranslateToEn(string str)
    {
        if (str == null || phraseEn == null || phraseRu == null)
        {
            return null;
        }

        int index = phraseRu.IndexOf(str);
        return index == -1 ? null : phraseEn[index];
    }
}
