/*
 * Declares one text entry with chs and enu strings per id, matching the LanguageType values.
 * LanguageBases holds the list under simple_language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//配置文档
[Serializable]
public class LanguageBase
{
    public int id;
    public string chs;
    public string enu;
}

// LanguageBase的配置文档
[Serializable]
public class LanguageBases
{
    public List<LanguageBase> simple_language;
}
