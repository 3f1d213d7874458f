/*
 * Finds the TextMeshProUGUI on this object in Awake, then in Start replaces its text with the
 * translation for Key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TranslateThis : MonoBehaviour
{
    [Header("Translate Settings")]
    public string Key;

    TextMeshProUGUI myLabel;

    void Awake()
    {
        myLabel = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
        TranslatorTools.Translate(myLabel, Key);
    }
}
