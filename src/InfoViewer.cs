/*
 * Shows the armor report for the point under the crosshair. When the Observer reports that the
 * crosshair moved, UpdateInfo asks ArmorCalculator for the impacts at that point and keeps a copy.
 * OnGUI then rebuilds and draws the text: a shell header, one numbered line per impact, and a
 * final damage verdict. Start applies the current settings and screen size, then subscribes to
 * their change events, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InfoViewer : MonoBehaviour
{
    #region localization

    /// <summary>
    /// Appended after every angle value, e.g. "30.0°".
    /// </summary>
    private const char degreeSign = '°';
    private const string multiplicationStr = " × ";

    private const string textArmorEn = "Armor: ";
    private const string textScreenEn = "Spaced armor: ";
    private const string textTrackEn = "Track: ";
    private const string textGunEn = "Gun: ";
    private const string textSurveyingDeviceEn = "Surveying device: ";
    private const string textTotalEn = "Result: ";
    private const string mmPostfixEn = "mm";
    private const string textRicochetEn = "  [Ricochet] ";
    private const string textDamageEn = "Damage";
    private const string textNoDamageEn = "No damage";
    private const string textShellEn = "Shell ";
    private const string textCaliberEn = " : Caliber = ";
    private const string textPenetrationEn = ", Penetration = ";
    private const string textPenetratedEn = "  [Penetrated] ";
    private const string textNotPenetratedEn = " [Not penetrated]";
    private const string textResidualPenetrationEn = " Residual penetration: ";

    private const string textArmorRu = "Броня: ";
    private const string textScreenRu = "Экран: ";
    private const string textTrackRu = "Гусеница: ";
    private const string textGunRu = "Орудие: ";
    private const string textSurveyingDeviceRu = "Прибор наблюдения: ";
    private const string textTotalRu = "Итог: ";
    private const string mmPostfixRu = "мм";
    private const string textRicochetRu = "  [Рикошет] ";
    private const string textDamageRu = "Урон";
    private const string textNoDamageRu = "Без урона";
    private const string textShellRu = "Снаряд ";
    private const string textCaliberRu = " : Калибр = ";
    private const string textPenetrationRu = ", Бронепробитие = ";
    private const string textPenetratedRu = "  [Пробитие] ";
    private const string textNotPenetratedRu = " [Не пробил]";
    private const string textResidualPenetrationRu = " Осталось бронепробития: ";

    // These following variables change according to the language:
    private string textArmor;
    private string textScreen;
    private string textTrack;
    private string textGun;
    private string textSurveyingDevice;
    private string textTotal;
    private string mmPostfix;
    private string textRicochet;

    private string textDamage;
    private string textNoDamage;
    private string textShell;
    private string textCaliber;
    private string textPenetration;
    private string textPenetrated;
    private string textNotPenetrated;
    private string textResidualPenetration;

    #endregion localization

    /// <summary>
    /// Reused for every report so each rebuild in OnGUI works in the same buffer. It starts with a
    /// capacity of 512 characters.
    /// </summary>
    private StringBuilder sb;
    private Vector2 crosshairPos;
    private Rect absInfoLabelRect;

    /// <summary>
    /// False until the first non-empty impact list arrives; nothing in this component sets it back.
    /// </summary>
    private bool showInfo = false;

    /// <summary>
    /// Holds the copy made in UpdateInfo. A null or empty calculator result leaves the previous
    /// list and report in place.
    /// </summary>
    private List<Impact> impact;

    private Observer observer;

    private void Start()
    {
        sb = new StringBuilder(512);
        if (sb == null)
        {
            DevDebug.Log("ERROR: Out of memory.");
            return;
        }

        observer = GetComponent<Observer>();
        if (observer == null)
        {
            Main.Terminate("ERROR: Required component 'Observer' not found.");
        }

        // Run once by hand before subscribing, so the strings, font and label rectangle are set
        // before the first OnGUI.
        OnSettingsChanged();
        OnScreenResized();

        // Each subscription made here is removed in OnDestroy, so a destroyed viewer is not called
        // back.
        Settings.OnChange += OnSettingsChanged;
        SRWHandler.ScreenResizedEvent += OnScreenResized;
    }

    private void Update()
    {
        if (!IsCrosshairMoved())
        {
            return;
        }

        UpdateInfo();
    }

    public void UpdateInfo()
    {
        crosshairPos = observer.GetCrosshairPos();
        List<Impact> result = ArmorCalculator.GetImpacts(crosshairPos);

        // When the crosshair points at nothing, the previous report stays on screen rather than
        // disappearing.
        if (result == null || result.Count <= 0)
        {
            return;
        }

        // GetImpacts returns its shared list, so the result is copied to outlive the next call.
        impact = new List<Impact>(result);
        showInfo = true;
    }

    private void OnDestroy()
    {
        Settings.OnChange -= OnSettingsChanged;
        SRWHandler.ScreenResizedEvent -= OnScreenResized;
    }

    private bool IsCrosshairMoved()
    {
        return observer.CrosshairMoved();
    }

    private void UpdateCroshairPos(Vector2 newPos)
    {
        crosshairPos = newPos;
    }

    private void OnGUI()
    {
        if (!showInfo)
        {
            return;
        }

        // The report text is rebuilt on every OnGUI call, not only when the impacts change.
        GUI.Label(absInfoLabelRect, GenInfo(), GUIController.infoStyle);
    }

    private string GenInfo()
    {
        if (sb == null || impact == null || impact.Count <= 0)
        {
            return string.Empty;
        }

        sb.Clear();
        AppendShellInfo();

        float thickness = 0;
        // Only a penetrated "armor" impact counts as damage. If only spaced armor, a track or a
        // gun is penetrated, the verdict stays "No damage".
        bool hnd = true; // проверка пробития брони (Have No Damage)

        for (int i = 0; i < impact.Count; i++)
        {
            if (impact[i].tag == "armor")
            {
                if (impact[i].penetrated)
                {
                    hnd = false;
                }
            }

            // Impacts are numbered from 1 in the order the calculator returned them.
            thickness += AppendInfo(i + 1, Settings.shellType, impact[i]);
            sb.Append("\n"); // перенос строки
        }

        sb.Append(textTotal);

        if (hnd)
        {
            sb.Append(textNoDamage);
        }
        else
        {
            sb.Append(textDamage);
        }
        return sb == null ? string.Empty : sb.ToString();
    }

    private void AppendShellInfo()
    {
        sb.Append(textShell);
        sb.Append(GetLocalizedShellType(Settings.shellType));
        sb.Append(textCaliber);
        sb.Append(Settings.caliber);
        sb.Append(mmPostfix);

        sb.Append(textPenetration);
        sb.Append(Settings.penetration);
        sb.Append(mmPostfix);

        sb.Append("\n");
    }

    /// <summary>
    /// Appends one line such as "2: Armor: 80.0mm × 30.0°/25.0° = &lt;effective&gt;mm" followed by
    /// the outcome. It returns the effective thickness for armor, spaced and gun impacts, and the
    /// raw thickness for any other tag.
    /// </summary>
    private float AppendInfo(int num, string shellType, Impact impact)
    {
        float thicknessOfTheImpact = 0;

        sb.Append(num);
        sb.Append(": ");

        sb.Append(TextByTag(impact.tag));

        sb.Append(impact.thickness.ToString("F1"));
        sb.Append(mmPostfix);

        if (impact.tag == "armor" || impact.tag == "spaced" || impact.tag == "gun")
        {
            sb.Append(multiplicationStr);
            // Angles are shown relative to Settings.angle as absolute differences. With
            // Settings.angle 10 and entryAngle 40 this prints 30.0°.
            float shellNormAngle = Mathf.Abs(Settings.angle - impact.entryAngle);

            sb.Append(shellNormAngle.ToString("F1"));
            sb.Append(degreeSign);

            // The second angle, measured against the plate normal, is printed only for the four
            // AP-family spellings of the shell type.
            if (shellType == "AP" || shellType == "APCR" || shellType == "AP/APCR" || shellType == "AP_APCR")
            {
                sb.Append("/");
                float plateNormAngle = Mathf.Abs(Settings.angle - impact.normAngle);
                sb.Append(plateNormAngle.ToString("F1"));
                sb.Append(degreeSign);
            }
            sb.Append(" = ");

            thicknessOfTheImpact = impact.GetEffectiveThickness(shellType);
            sb.Append(thicknessOfTheImpact.ToString("F1"));
            sb.Append(mmPostfix);
        }
        else // "track" & "surveyingDevice"
        {
            // Tracks and surveying devices print no angle or effective thickness; their raw
            // thickness is returned as is.
            thicknessOfTheImpact = impact.thickness;
        }

        // The ricochet check comes first, so an impact flagged both ricocheted and penetrated is
        // reported as a ricochet. Both branches print the remaining penetration.
        if (impact.ricocheted)
        {
            sb.Append(textRicochet);
            sb.Append(textResidualPenetration);
            sb.Append(impact.penetration.ToString("F1"));
            sb.Append(mmPostfix);
        }
        else if (impact.penetrated)
        {
            sb.Append(textPenetrated);
            sb.Append(textResidualPenetration);
            sb.Append(impact.penetration.ToString("F1"));
            sb.Append(mmPostfix);
        }
        else
        {
            sb.Append(textNotPenetrated);    // вывод если броня не пробилась
        }

        return thicknessOfTheImpact;
    }

    /// <summary>
    /// Any tag other than the five listed prints "&lt;unknown&gt;" as its label.
    /// </summary>
    private string TextByTag(string tag)
    {
        switch (tag)
        {
            case "armor": return textArmor;
            case "gun": return textGun;
            case "spaced": return textScreen;
            case "track": return textTrack;
            case "surveyingDevice": return textSurveyingDevice;
            default: return "<unknown>";
        }
    }

    /// <summary>
    /// Chooses the label from impact.tag. Only "armor" and "spaced" get a real label.
    /// </summary>
    private void AppendArmorInfo(string tag, ref Impact impact)
    {
        if (impact.tag == "armor")
        {
            sb.Append(textArmor);
        }
        else if (impact.tag == "spaced")
        {
            sb.Append(textScreen);
        }
        else
        {
            sb.Append("<unknown>");
        }
    }

    private void OnScreenResized()
    {
        // The relative rectangle runs from 3.125 to 100 on both axes. GUIController maps it to
        // pixels against the full current screen rectangle.
        float relInfoLabelOffset = 3.125f;
        float relInfoLabelRight = 100;
        float relInfoLabelBottom = 100;

        Rect screen = new Rect(0, 0, Screen.width, Screen.height);
        Rect relativeRect = Rect.MinMaxRect(
            relInfoLabelOffset,
            relInfoLabelOffset,
            relInfoLabelRight,
            relInfoLabelBottom);

        absInfoLabelRect = GUIController.GetAbsoluteRect_(relativeRect, screen);
    }

    private void OnSettingsChanged()
    {
        SetLanguage();
        ResetFont();
    }

    private void ResetFont()
    {
        float fontLetterDensity = 4;
        float fontHeight = 12.5f;

        // The font size scales with screen height. For 1080 px: 1080/100 = 10.8, × 12.5 = 135, / 4
        // = 33.75, which Convert.ToInt32 rounds to 34. The style is GUIController's shared
        // infoStyle, so other labels using it change too.
        GUIController.infoStyle.fontSize = Convert.ToInt32((Screen.height / 100f) * fontHeight / fontLetterDensity);
        GUIController.infoStyle.normal.textColor = Settings.infoTextColor;
    }

    private void SetLanguage()
    {
        // Any language other than EN gets the Russian strings.
        if(Settings.language == LANGUAGE.EN)
        {
            textArmor = textArmorEn;
            textScreen = textScreenEn;
            textTrack = textTrackEn;
            textGun = textGunEn;
            textSurveyingDevice = textSurveyingDeviceEn;
            textTotal = textTotalEn;
            mmPostfix = mmPostfixEn;
            textRicochet = textRicochetEn;
            textDamage = textDamageEn;
            textNoDamage = textNoDamageEn;
            textShell = textShellEn;
            textCaliber = textCaliberEn;
            textPenetration = textPenetrationEn;
            textPenetrated = textPenetratedEn;
            textNotPenetrated = textNotPenetratedEn;
            textResidualPenetration = textResidualPenetrationEn;
        }
        else
        {
            textArmor = textArmorRu;
            textScreen = textScreenRu;
            textTrack = textTrackRu;
            textGun = textGunRu;
            textSurveyingDevice = textSurveyingDeviceRu;
            textTotal = textTotalRu;
            mmPostfix = mmPostfixRu;
            textRicochet = textRicochetRu;
            textDamage = textDamageRu;
            textNoDamage = textNoDamageRu;
            textShell = textShellRu;
            textCaliber = textCaliberRu;
            textPenetration = textPenetrationRu;
            textPenetrated = textPenetratedRu;
            textNotPenetrated = textNotPenetratedRu;
            textResidualPenetration = textResidualPenetrationRu;
        }
    }

    /// <summary>
    /// In English the raw Settings value is shown. In Russian only the listed codes are mapped, so
    /// a value such as "AP/APCR" or "AP_APCR" shows "&lt;???&gt;".
    /// </summary>
    private static string GetLocalizedShellType(string shellType)
    {
        if(Settings.language == LANGUAGE.EN)
        {
            return shellType;
        }

        switch(shellType)
        {
            case "AP":
                return "ББ";
            case "APCR":
                return "БП";
            case "HE":
            case "HESH":
            case "HE/HESH":
            case "HE_HESH":
                return "ОФ";
            case "HEAT":
                return "КС";
            default:
                return "<???>";
        }
    }
}
