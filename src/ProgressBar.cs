using System;
using TMPro;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public TextMeshProUGUI LevelLabel;

    /// <summary>
    /// Its x scale is the filled fraction of the bar.
    /// </summary>
    public Transform Fill;

    public UnityEngine.UI.Button LevelUpButton;

    public Transform Help;

    public Action CallbackLvlUpClick;

    /// <summary>
    /// Tutorial count: while above 0 the hint shows at the level-up button.
    /// </summary>
    public int isFirst;

    float progress;

    /// <summary>
    /// The integer part is the level on the label; the fraction fills the bar.
    /// </summary>
    public float Progress
    {
        get => progress;
        set
        {
            progress = value;
            LevelLabel.text = Mathf.FloorToInt(progress).ToString();
            Fill.localScale = new Vector3(progress - Mathf.FloorToInt(progress), 1f, 1f);
        }
    }

    public bool IsLevelUp
    {
        get => LevelUpButton.gameObject.activeSelf;
        set
        {
            LevelUpButton.gameObject.SetActive(value);
            Help.gameObject.SetActive(value && isFirst > 0);
        }
    }

    void Awake()
    {
        LevelUpButton.onClick.AddListener(LevelUpClickHandler);
    }

    void LevelUpClickHandler()
    {
        DeviceUtils.Vabrate();
        if (isFirst > 0)
        {
            isFirst--;
            Help.gameObject.SetActive(false);
        }

        if (CallbackLvlUpClick != null)
            CallbackLvlUpClick();
    }
}
