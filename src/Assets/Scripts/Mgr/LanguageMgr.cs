/*
 * Looks up UI text by id, returning English or Chinese by PlayerBase's language setting.
 */
using System.Collections.Generic;

/// <summary>
/// 多语言文字
/// </summary>
public class LanguageMgr : SimpleSingle<LanguageMgr>
{
    private Dictionary<int, LanguageBase> languages;

    public string GetString(int id)
    {
        // The dictionary is built on first use; a repeated id keeps the later entry.
        if (languages == null)
        {
            languages = new Dictionary<int, LanguageBase>();
            foreach (var item in ReadDate.Instance.LanguageBases.simple_language)
            {
                languages[item.id] = item;
            }
        }

        // An unknown id throws KeyNotFoundException; any language other than enu gets chs.
        LanguageBase language = languages[id];
        return PlayerBase.Instance.languageType == LanguageType.enu ? language.enu : language.chs;
    }
}
