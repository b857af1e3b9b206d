using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Represents class LangManager that provides localization, instantly localizes
/// any text on request.
/// </summary>
public class LangManager : Singleton<LangManager>
{
    protected bool m_ForceBreakLines = false;

    protected string m_ParentFolder         = "localization";
    protected string m_DefaultFolder        = "localization/en";
    protected string m_LocalizationFolder   = "localization/en";
    protected string m_Source               = "localization/lang";

    protected SystemLanguage m_CurrentLanguage = SystemLanguage.Unknown;
    /// <summary>
    /// Keys are matched ignoring case, so "Head_BuyWorker" and "head_buyWorker" find the same row;
    /// each value holds the columns after the id column.
    /// </summary>
    protected Dictionary<string, string[]> m_Data = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

    private LangManager()
    {
        // Loading runs once, when the singleton is built, so the language is fixed for the rest of
        // the session.
        Load();
    }

    public SystemLanguage Language
    {
        get
        {
            return this.m_CurrentLanguage;
        }
    }

    public bool IsRussian
    {
        get
        {
            return this.Language == SystemLanguage.Russian;
        }
    }

    public bool IsEspanol
    {
        get
        {
            return this.Language == SystemLanguage.Spanish;
        }
    }

    /// <summary>
    /// Array of string that represents data table for requested ID
    /// </summary>
    /// <param name="id">
    /// Name of string id ( example: "head_buyWorker" )
    /// </param>
    /// <returns>
    /// Array of string localized for current language on device
    /// </returns>
    private string[] GetData(string id)
    {
        // A missing id logs an error and returns a one-element "#id#" marker so the missing key
        // shows on screen; callers that index [1] on that marker throw IndexOutOfRangeException.
        if (!m_Data.ContainsKey(id))
        {
            Debug.LogError("LangManager::GetData ERROR: id '" + id + "' not found!");
            return new string[1] { "#" + id + "#" };
        }

        return m_Data[id];
    }

    public class CreditsText
    {
        public string Text;
        public bool Header;
        public bool SpaceBefore;
        public int Page;
    }

    /// <summary>
    /// Localizes text credits section.
    /// </summary>
    /// <param name="id"></param>
    public CreditsText GetCredits(string id)
    {
        // Credits rows need exactly four columns after the id: text, a "header" flag, a
        // space-before flag, and a page number. Any other shape returns null rather than a partial
        // entry.
        if (!m_Data.ContainsKey(id))
            return null;

        string[] split_data = m_Data[id];

        if (split_data.Length != 4)
            return null;

        CreditsText credits = new CreditsText
        {
            Text = split_data[0],
            Header = split_data[1].ToLowerInvariant() == "header",
            SpaceBefore = Utils.ToBool(split_data[2]),
            Page = Utils.ToInt(split_data[3])
        };

        return credits;
    }

    /// <summary>
    /// Localizes text.
    /// </summary>
    /// <param name="id">
    /// Name of string id ( example: "head_buyWorker" )
    /// </param>
    /// <returns>
    /// String localized for current language on device
    /// </returns>
    public string GetText(string id)
    {
        return GetData(id)[0];
    }

    /// <summary>
    /// Localizes text like GetText, but replaces \n with new line characters
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetTextWithNewLines(string id)
    {
        // This replaces the two-character sequence backslash-n from the sheet, not a real newline
        // character.
        return GetText(id).Replace("\\n", Environment.NewLine);
    }

    /// <summary>
    /// Returns noun for goal text element.
    /// </summary>
    /// <param name="id">
    /// Name of string id ( example: "head_buyWorker" )
    /// </param>
    /// <returns>
    /// String noun of the goal requested.
    /// </returns>
    public string GetGoalText(string id)
    {
        // Column [1] is the second value after the id; a row with only one value throws here.
        return GetData(id)[1];
    }

    /// <summary>
    /// Returns noun word for string id passed.
    /// </summary>
    /// <param name="id">
    /// ID string of the noun to get id ( example: goalNounK_noun )
    /// </param>
    /// <returns>
    /// Noun as string with masculine or feminine declension. Returned as string for historical reasons.
    /// </returns>
    private string GetGoalNoun(string id)
    {
        return GetData(id)[0];
    }

    /// <summary>
    /// Sometimes you may want to localize things optionally, this is what you should use.
    /// </summary>
    /// <param name="id">
    /// Name of string id ( example: "head_buyWorker" )
    /// </param>
    /// <returns>
    /// String localized for current language on device, if it's not available - returns null.
    /// </returns>
    public string GetTextOrNull(string id)
    {
        if (m_Data.ContainsKey(id))
        {
            // Unlike GetData, a missing id logs nothing and gives null.
            return m_Data[id][0];
        }
        else
        {
            return null;
        }
    }

    public string GetGoalText(string type, string subtype, int amount, int required, bool noMore = false, bool allowNL = true)
    {
        string appender = string.Empty;
        
        // A zero or negative target counts as a single-item goal with no progress text, so it also
        // selects the "1" id variant below.
        if (required <= 0)
        {
            required = 1;
            appender = string.Empty;
        }
        else if (required != 1)
        {
            // For a target of 5 with 2 done, the "goalMore" template gets [AMOUNTCOMPLETE] set to
            // 2 and [AMOUNTTOTAL] set to 5.
            appender = GetGoalText("goalMore").Replace("[AMOUNTCOMPLETE]", amount.ToString());
            appender = appender.Replace("[AMOUNTTOTAL]", required.ToString());
        }
        else
        {
            appender = string.Empty;
        }

        // For type "collect", subtype "Wood" and a target of 1 the id is "goalcollectWood1"; any
        // other target gives "goalcollectWood".
        string subtextId = "goal" + type + subtype + (required == 1 ? "1" : string.Empty);

        // The noun row's first column names a second id, "goalNoun" plus that value, whose column
        // [1] is put in for [NOUN].
        string noun = GetGoalNoun(subtextId);
        // Only the first letter of type is uppercased, so "collect" looks up "goalCollect"; an
        // empty type throws on type[0].
        string text = GetGoalText("goal" + char.ToUpper(type[0]) + type.Substring(1));

        text = text.Replace("[NOUN]", GetGoalText("goalNoun" + noun));
        text = text.Replace("[SUBTYPE]", GetGoalText(subtextId));

        if (noMore)
        {
            text = text.Replace("[MORE]", string.Empty);
        }
        else
        {
            text = text.Replace("[MORE]", appender);
        }

        if (!allowNL)
        {
            // Only real newline characters are swapped here; escaped "\n" sequences from the sheet
            // are left as they are.
            text = text.Replace('\n', ' ');
        }

        // hack
        text = text.Replace("  ", string.Empty);

        return text;
    }

    /// <summary>
    /// Loads language datatable.
    /// </summary>
    private void Load()
    {
        // clear dictionary
        m_Data.Clear();

        // This must run before the read because it sets m_Source to the folder of the device
        // language.
        CheckDeviceLocalization();

        // read lang.info table and assign it to appropriate lang variable
        List<List<List<string>>> loadedData = Utils.ReadSpreadsheet(m_Source);

        // convert CSV table into Dictionary instance for quick access by ID and save it
        int pass = 1;
        foreach (List<List<string>> sheet in loadedData)
        {
            foreach (List<string> row in sheet)
            {
                // first pass is skipped
                if (pass > 0)
                {
                    pass--;
                    continue;
                }

                string id = row[0];
                if (id == string.Empty)
                {
                    // An empty id ends the current sheet; the next sheet is still read.
                    break;
                }

                try
                {
                    // Add throws on a duplicate id, and the empty catch keeps the first row with
                    // that id and drops later ones.
                    m_Data.Add(id, row.Skip(1).ToArray());
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Selects language from translations corresponding to device language.
    /// </summary>
    private void CheckDeviceLocalization()
    {
        SystemLanguage lang = SystemLanguage.Unknown;

        // This goes through Android's java.util.Locale, so it needs the Android player.
        AndroidJavaClass localeCls = new AndroidJavaClass("java/util/Locale");

        AndroidJavaObject localeObject = localeCls.CallStatic<AndroidJavaObject>("getDefault");
        AndroidJavaObject US = localeCls.GetStatic<AndroidJavaObject>("US");
        // The language name in US English, such as "Russian", is parsed as a SystemLanguage name;
        // a name with no matching enum member becomes Unknown.
        string countryCode = localeObject.Call<string>("getDisplayLanguage", US);
        try
        {
            lang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), countryCode);
        }
        catch
        {
            lang = SystemLanguage.Unknown;
        }

        switch (lang)
        {
            case SystemLanguage.English:
                m_LocalizationFolder = m_ParentFolder + "/en";
                break;

            case SystemLanguage.German:
                m_LocalizationFolder = m_ParentFolder + "/de";
                break;

            case SystemLanguage.French:
                m_LocalizationFolder = m_ParentFolder + "/fr";
                break;

            case SystemLanguage.Italian:
                m_LocalizationFolder = m_ParentFolder + "/it";
                break;

            case SystemLanguage.Spanish:
                m_LocalizationFolder = m_ParentFolder + "/esp";
                break;

            case SystemLanguage.Dutch:
                m_LocalizationFolder = m_ParentFolder + "/nl";
                break;

            case SystemLanguage.Portuguese:
                m_LocalizationFolder = m_ParentFolder + "/por";
                break;

            case SystemLanguage.Russian:
                m_LocalizationFolder = m_ParentFolder + "/ru";
                break;

            case SystemLanguage.Swedish:
                m_LocalizationFolder = m_ParentFolder + "/swe";
                break;

            default:
                // Unknown and languages with no folder fall back to English, but m_CurrentLanguage
                // still keeps the detected value.
                m_LocalizationFolder = m_DefaultFolder;
                break;
        }

        m_Source = m_LocalizationFolder + "/lang";
        m_CurrentLanguage = lang;
    }

   
}
