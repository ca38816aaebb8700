/*
 * Fills a TextMeshProUGUI on the same object with localized text from one or two
 * LocalizationManager IDs. It applies case, a prefix and suffix, and rich-text bold, font-weight
 * and colour tags. It localizes once in Awake, then again on each enable only if GameManager's
 * language has changed since the last run.
 */
using System.Globalization;
using System.Threading;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SetLocalizedText : MonoBehaviour
{
    public string StringID;
    public string String2ID;
    [Space()]
    public CASE_TYPE caseType = CASE_TYPE.UPPER_FIRST;
    public string joinAtStart = "";
    public string joinAtEnd = "";
    [Header("Extra - STRING 1")]
    public bool string1Bold = false;
    public bool string1ExtraBold = false;
    public bool string1Colored = false;
    public Color String1Color;
    [Header("Extra - STRING 2")]
    public bool string2Bold = false;
    public bool string2ExtraBold = false;

    private int lastLang = 0;
    private GameManager gm;

    void Awake()
    {
        gm = GameObject.FindObjectOfType<GameManager>();
        lastLang = gm.language;
        LocalizeText();
    }

    /// <summary>
    /// Awake runs before the first OnEnable and records the language, so the first enable does not
    /// localize a second time.
    /// </summary>
    private void OnEnable()
    {
        if (lastLang != GameManager.Instance.language)
        {
            LocalizeText();
            lastLang = GameManager.Instance.language;
        }
    }

    /// <summary>
    /// Turns a literal backslash-n from the table into a line break, then applies the case.
    /// UPPER_FIRST lowercases first, so with the current culture 'hELLO world' becomes 'Hello
    /// World'.
    /// </summary>
    private string GetStr(string id)
    {
        if(caseType == CASE_TYPE.UPPER_FIRST)
        {
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(LocalizationManager.i.GetText(id).Replace("\\n", "\n").ToLower());
        }
        if (caseType == CASE_TYPE.UPPER)
        {
            return LocalizationManager.i.GetText(id).Replace("\\n", "\n").ToUpper();
        }
        if (caseType == CASE_TYPE.LOWER)
        {
            return LocalizationManager.i.GetText(id).Replace("\\n", "\n").ToLower();
        }
        return LocalizationManager.i.GetText(id).Replace("\\n", "\n");
    }

    public void LocalizeText()
    {
        string str1 = GetStr(StringID);

        str1 = joinAtStart + str1 + joinAtEnd;

        if (string1ExtraBold)
        {
            str1 = "<font-weight=800>" + str1 + "</font-weight>";
        }
        else if(string1Bold)
        {
            str1 = "<b>" + str1 + "</b>";
        }
        // The colour tag wraps outside any bold tag and also covers joinAtStart and joinAtEnd.
        if (string1Colored)
        {
            str1 = "<color=#" + ColorUtility.ToHtmlStringRGB(String1Color) + ">" + str1 + "</color>";
        }

        // A null or empty String2ID skips the second line, which never gets joins or colour.
        if (String2ID?.Length > 0)
        {
            string str2 = GetStr(String2ID);
            if (string2ExtraBold)
            {
                str2 = "<font-weight=800>" + str2 + "</font-weight>";
            }
            else if (string2Bold)
            {
                str2 = "<b>" + str2 + "</b>";
            }
            str1 += "\n" + str2;
        }

        if (GetComponent<TextMeshProUGUI>())
        {
            GetComponent<TextMeshProUGUI>().text = str1;
        }
    }
}

/// <summary>
/// How SetLocalizedText cases its text; NONE keeps the text as written.
/// </summary>
public enum CASE_TYPE
{
    UPPER_FIRST, UPPER, LOWER, NONE
}
