/*
 * One day cell in the daily-bonus calendar. It compares its own Day with the saved current day and
 * shows a current, collected or upcoming marker, refreshing on Start and on every enable.
 */
using JalsaZo.Numbers;
using TMPro;
using UnityEngine;

public class DelayBonusUI : MonoBehaviour
{
    public RectTransform Select;
    public RectTransform Bonus;
    public RectTransform Current;
    public TextMeshProUGUI CurrentLabel;

    public int Day;

    void Start()
    {
        ChangeDay(DailyBonusSaver.GetDay());
    }

    void OnEnable()
    {
        ChangeDay(DailyBonusSaver.GetDay());
    }

    public void ChangeDay(int day)
    {
        if (Day == day) // current
        {
            Current.gameObject.SetActive(true);
            Select.gameObject.SetActive(false);
            Bonus.gameObject.SetActive(false);
            // For the current day, a label reading Daily money becomes the LevelUpMoney amount;
            // after that replacement the text no longer matches, so it keeps the amount it first
            // showed.
            CurrentLabel.text =(CurrentLabel.text=="Daily money")? GameInfo.current.LevelUpMoney.Shrink():
                CurrentLabel.text;
        }
        else if (Day < day) // collected
        {
            Select.gameObject.SetActive(true);
            Current.gameObject.SetActive(false);
            Bonus.gameObject.SetActive(false);
        }
        else if (Day > day) // bonus
        {
            Bonus.gameObject.SetActive(true);
            Select.gameObject.SetActive(false);
            Current.gameObject.SetActive(false);
        }
    }

    void Update()
    {
    }
}
