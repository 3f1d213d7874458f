/*
 * Keeps the player's money and, on every set, shows it on MoneyLabel after a dollar sign in
 * shortened form.
 */
using JalsaZo.Numbers;
using TMPro;
using UnityEngine;

public class MoneyHolder : MonoBehaviour
{
    public TextMeshProUGUI MoneyLabel;

    long money;

    public long Money
    {
        get => money;
        set
        {
            money = value;
            MoneyLabel.text = "$" + money.Shrink();
        }
    }
}
