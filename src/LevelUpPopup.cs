/*
 * Holds an amount to claim and shows it on two labels, plain and doubled; the game sets
 * CallbackCollect and CallbackCollectX2 and opens it through IsOpen. Awake wires both buttons, so
 * Collect and CollectX2 must be assigned before it runs. Collect closes at once, while x2 closes
 * only inside the rewarded-ad callback.
 */
using System;
using JalsaZo.Numbers;
using TMPro;
using UnityEngine;

/// <summary>
/// The level-up and the offline-reward popups: collect pays the amount, x2 pays twice after an ad.
/// </summary>
public class LevelUpPopup : MonoBehaviour
{
    public TextMeshProUGUI AmountLabel;
    public TextMeshProUGUI AmountX2Label;
    public UnityEngine.UI.Button Collect;
    public AppodealButton CollectX2;

    public Action CallbackCollect;
    public Action CallbackCollectX2;

    long amount;

    public bool IsOpen
    {
        get => gameObject.activeSelf;
        set => gameObject.SetActive(value);
    }

    public long Amount
    {
        get => amount;
        set
        {
            amount = value;
            AmountLabel.text = amount.Shrink();
            // The doubling happens before shrinking, e.g. 1500 gives labels for 1500 and 3000.
            AmountX2Label.text = (amount * 2).Shrink();
        }
    }

    void Awake()
    {
        Collect.onClick.AddListener(CollectHandler);
        CollectX2.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(CollectX2Handler);
    }

    void CollectHandler()
    {
        DeviceUtils.Vabrate();
        IsOpen = false;
        if (CallbackCollect != null)
            CallbackCollect();
    }

    void CollectX2Handler()
    {
        DeviceUtils.Vabrate();
        AppodealGameAd.current.Rewarded(() =>
        {
            IsOpen = false;
            if (CallbackCollectX2 != null)
                CallbackCollectX2();
        });
    }
}
