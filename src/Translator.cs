/*
 * Builds static lookup tables, one per language mapping keys to words, from the inspector presets
 * in Awake, and sets the current language to CH. TranslatorTools reads these statics, and the
 * OnChangeLanguage callback is invoked once in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Translator : MonoBehaviour
{
    [Header("Dictionary Settings")]
    public DictionaryPreset[] Dictionaries;
    public static Dictionary<Languages, Dictionary<string, string>> DictionariesCore;

    [HideInInspector]
    public static Languages CurrentLanguage;
    public UnityAction OnChangeLanguage;

    public enum Languages { EN, CH }

    public static Translator Instance;

    void Awake()
    {
        Instance = this;
        CurrentLanguage = Languages.CH;
        Launch();
    }

    private void Start()
    {
        // Invoked in Start, so listeners added during other objects' Awake calls still receive it.
        OnChangeLanguage?.Invoke();
    }

    private void Launch()
    {
        // Recreated on every Launch, so each Translator's Awake discards the tables built before
        // it.
        DictionariesCore = new Dictionary<Languages, Dictionary<string, string>>();

        for(int i = 0; i < Dictionaries.Length; ++i)
        {
            Dictionary<string, string> newDict = new Dictionary<string, string>();

            for(int j = 0; j < Dictionaries[i].Words.Length; ++j)
            {
                // Add throws ArgumentException if a key repeats within one preset.
                newDict.Add(Dictionaries[i].Words[j].Key, Dictionaries[i].Words[j].Word);
            }

            // Also throws if two presets share the same language.
            DictionariesCore.Add(Dictionaries[i].Language, newDict);
        }
    }

    #region Structs
    [System.Serializable]
    public struct DictionaryPreset
    {
        public Languages Language;
        public WordPreset[] Words;
    }

    [System.Serializable]
    public struct WordPreset
    {
        public string Key;
        public string Word;
    }

    #endregion Structs
}
