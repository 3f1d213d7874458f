/*
 * Displays an active bonus and its countdown. Setting IsShow to true activates it, resets the
 * remaining time to ShowingTimeTotal and reports the bonus as started through
 * CallbackStatusEffect. Update then counts down each frame, and once the time runs out while the
 * bonus is still shown, it hides the bonus and reports it as ended with false. State selects which
 * of the three icons is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BonusTimer : MonoBehaviour
{

    public Image State_Money;

    public Image State_Speed;

    public Image State_DoubleFinish;

    public Text TimeLabel;
    /// <summary>
    /// Remaining seconds, counted down by Update while above zero.
    /// </summary>
    public float ShowingTimeCurrent { get; set; }

    public float ShowingTimeTotal;
    BonusTicket.States _state;

    public Action<BonusTicket.States, bool> CallbackStatusEffect;
    public BonusTicket.States State
    {
        get => _state;
        set
        {
            _state = value;
            switch (_state)
            {
                case BonusTicket.States.Speed:
                    State_Speed.gameObject.SetActive(true);
                    State_Money.gameObject.SetActive(false);
                    State_DoubleFinish.gameObject.SetActive(false);
                    break;
                case BonusTicket.States.Money:
                    State_Speed.gameObject.SetActive(false);
                    State_Money.gameObject.SetActive(true);
                    State_DoubleFinish.gameObject.SetActive(false);
                    break;
                case BonusTicket.States.DoubleFinish:
                    State_Speed.gameObject.SetActive(false);
                    State_Money.gameObject.SetActive(false);
                    State_DoubleFinish.gameObject.SetActive(true);
                    break;
            }
        }
    }

    public bool IsShow
    {
        get => gameObject.activeSelf;
        set
        {
            gameObject.SetActive(value);
            if (value)
            {
                ShowingTimeCurrent = ShowingTimeTotal;
                if (CallbackStatusEffect != null)
                    CallbackStatusEffect(State, true);
            }
            else
            {
                ShowingTimeCurrent = 0;
            }
        }
    }

    public void UpdateLevelTimer(float totalSeconds)
    {
        // Rounding can give 60 seconds: 119.6 s gives minutes 1 and seconds round(59.6) = 60,
        // which the check below turns into 02:00.
        int minutes = Mathf.FloorToInt(totalSeconds / 60f);
        int seconds = Mathf.RoundToInt(totalSeconds % 60f);

        if (seconds == 60)
        {
            seconds = 0;
            minutes += 1;
        }
        TimeLabel.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }
    void Start ()
    {
    }
 


    void Update()
    {
        // The last decrement can go below zero, so the label is clamped to 0; hiding happens on
        // the next frame in the else branch.
        if (ShowingTimeCurrent > 0)
        {
            ShowingTimeCurrent -= Time.deltaTime;
            UpdateLevelTimer(Mathf.Max(ShowingTimeCurrent, 0));
        }
        else if (IsShow)
        {
            ShowingTimeCurrent = 0;
            // Hiding also zeroes the time, and the ended callback fires after the bonus is hidden.
            IsShow = false;
            UpdateLevelTimer(ShowingTimeCurrent);
            if (CallbackStatusEffect != null)
                CallbackStatusEffect(State, false);
            
            
        }
    }
}
