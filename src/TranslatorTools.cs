/*
 * Extension method that sets a label's text to the current language's word for a key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class TranslatorTools
{
    public static TextMeshProUGUI Translate (this TextMeshProUGUI Value, string Key)
    {
        // Falls back to showing the key itself when it is missing, but throws if no table exists
        // for CurrentLanguage.
        Value.text = Translator.DictionariesCore[Translator.CurrentLanguage].ContainsKey(Key) ? Translator.DictionariesCore[Translator.CurrentLanguage][Key] : Key;

        return Value;
    }
}
