/*
 * Shows and collects the reward for the current daily-bonus day, which DailyBonusSaver stores as 1
 * to 15. Show fills in the day label, reward text and icon, rebinds Collect and activates the
 * popup. Collecting grants the reward through GameInfo, advances the saved day and records the
 * pick time.
 */
using JalsaZo.Numbers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusPopup : MonoBehaviour
{

    public Sprite[] DayIcons;
    public static DailyBonusPopup current;

    public Image Icon;
    public TextMeshProUGUI DayLabel;
    public TextMeshProUGUI BonusLabel;
    public UnityEngine.UI.Button Collect;

    /// <summary>
    /// current is set in the constructor, so it points to the most recently constructed instance.
    /// </summary>
    public DailyBonusPopup()
    {
        current = this;
    }

    void Awake()
    {
    }

    void Start()
    {
    }


    public void Show()
    {
        string[] rewards = new string[]
        {
            "Daily money", "Daily money", "Daily money", "Speed x3", "Finish x2", "Money x3",
            "Stadium", "Daily money", "Finish x2", "Daily money", "Speed x3", "Daily money", "Money x3",
            "Daily money", "Daily money"
        };
        // Days outside 1..15 leave the popup hidden. Day d reads index d - 1 of rewards and
        // DayIcons, so day 15 needs DayIcons to hold 15 sprites.
        if (DailyBonusSaver.GetDay() < 1 || DailyBonusSaver.GetDay() > 15)
        {
            Debug.Log("Show::return");
            return;
        }
        
        // Clearing listeners first keeps repeated Show calls from stacking several collect
        // handlers.
        Collect.onClick.RemoveAllListeners();
        DayLabel.text = "Day " + DailyBonusSaver.GetDay();
        // A Daily money entry shows the current LevelUpMoney amount instead of that text.
        BonusLabel.text = rewards[DailyBonusSaver.GetDay() - 1]=="Daily money"?GameInfo.current.
            LevelUpMoney.Shrink():(rewards[DailyBonusSaver.GetDay() - 1]);
        Icon.overrideSprite = DayIcons[DailyBonusSaver.GetDay() - 1];
        Icon.SetNativeSize();
        Collect.onClick.AddListener(CollectHandler);
        gameObject.SetActive(true);
        Debug.Log("Showed");
    }

    void CollectHandler()
    {
        Collect.onClick.RemoveAllListeners();
        DeviceUtils.Vabrate();

        GameInfo.current.DailyBonus(DailyBonusSaver.GetDay());

        DailyBonusSaver.SetDay(DailyBonusSaver.GetDay() + 1);
        DailyBonusSaver.LastRewardPickTime = System.DateTimeOffset.Now;
        gameObject.SetActive(false);
    }
}
