/*
 * Declares serializable shapes for a string table: each LanguagePack holds key-value StringFields
 * for one ELanguage, and StringTable lists packs. getSubObject returns null, so this asset reports
 * no sub-objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System;

public class CMultiLang_string : CScriptableObject
{
    [System.Serializable]
    public class StringField
    {
        [SerializeField] public string key;
        [SerializeField] public string value;
    }
    [System.Serializable]
    public class LanguagePack
    {
        [SerializeField] public ELanguage language;
        [SerializeField]
        public List<StringField> list = new List<StringField>();
    }
    public class StringTable
    {
        public List<LanguagePack> table = new List<LanguagePack>();
    }

    public override List<UnityEngine.Object> getSubObject()
    {
        return null;
    }
}
