/*
 * Lazily creates one shared instance through i that holds every translated string. init parses a
 * bundled XML resource into one dictionary per language code and picks the active code from an
 * English language name. GetText then looks strings up by id in that language.
 * GetApplicationSystemLanguage is a separate static helper that reports the device language.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{
    public static LocalizationManager instance;
    public static LocalizationManager i
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }
    private string[] languages = { "en", "de", "fr", "es", "pt", "it", "ru" };
    Dictionary<string, Dictionary<string, string>> localizedContent;
    private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();
    private string _currentLanguage = "en";

    public LocalizationManager()
    {
        // Keys are the English names that GameManager.GetLang produces, and Slovak maps to the
        // English code.
        unityLanguages.Add("English", "en");
        unityLanguages.Add("German", "de");
        unityLanguages.Add("French", "fr");
        unityLanguages.Add("Spanish", "es");
        unityLanguages.Add("Portuguese", "pt");
        unityLanguages.Add("Italian", "it");
        unityLanguages.Add("Russian", "ru");
        unityLanguages.Add("Slovak", "en");
    }

    public void initStrings()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));

        Stream stream = new MemoryStream((Resources.Load("localized_texts/LStrings") as TextAsset).bytes, false);
        XMLLocalizedStringContainer stringContainer = serializer.Deserialize(stream) as XMLLocalizedStringContainer;
        stream.Close();

        for (int i = 0; i < languages.Length; i++)
        {
            Dictionary<string, string> languageDictionary = new Dictionary<string, string>();
            string language = languages[i];

            for (int j = 0; j < stringContainer.xmlLocalizedStringNodes.Count; j++)
            {
                // Reflection reads the node's public field named after the language code, so the
                // node type needs one field per entry in languages. Dictionary.Add throws on a
                // repeated id, and localizedContent must already exist, which init ensures.
                string languageStringToAdd = (string)stringContainer.xmlLocalizedStringNodes[j].GetType().GetField(language).GetValue(stringContainer.xmlLocalizedStringNodes[j]);
                languageDictionary.Add(stringContainer.xmlLocalizedStringNodes[j].id, languageStringToAdd);
            }
            localizedContent.Add(language, languageDictionary);
        }
    }

    public static SystemLanguage GetApplicationSystemLanguage()
    {
        string lang = "English";
        try
        {
            // Asks Java's default Locale for its language name in US English, e.g. "German". If
            // the Java call fails, Unity's systemLanguage is returned instead. A name that isn't a
            // SystemLanguage member becomes Unknown, which GameManager treats as English.
            AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject systemLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject americanLocale = localeClass.GetStatic<AndroidJavaObject>("US");
            lang = systemLocale.Call<string>("getDisplayLanguage", americanLocale);
        }
        catch
        {
            return Application.systemLanguage;
        }
        SystemLanguage sysLang;
        try
        {
            sysLang = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), lang);
        }
        catch
        {
            sysLang = SystemLanguage.Unknown;
        }
        return sysLang;
    }

    public void init(string currentLanguage)
    {
        // Each call rebuilds all dictionaries from the resource, and unmapped names fall back to
        // English.
        localizedContent = new Dictionary<string, Dictionary<string, string>>();
        initStrings();
        string lang = "";
        if (unityLanguages.TryGetValue(currentLanguage, out lang))
        {
            _currentLanguage = lang;
        }
        else
        {
            _currentLanguage = "en";
        }
    }

    public string GetText(string ID)
    {
        try
        {
            // The two-character sequence backslash-n in stored text becomes a space and a real
            // line break. A missing id or language gives an empty string.
            return localizedContent[_currentLanguage][ID].Replace("\\n", " \n");
        }
        catch (KeyNotFoundException)
        {
            return "";
        }
    }

}
