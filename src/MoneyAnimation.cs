using JalsaZo.Numbers;
using TMPro;
using UnityEngine;

/// <summary>
/// The "+$" popup over a finish or a cheer; it destroys itself after its lifetime.
/// </summary>
public class MoneyAnimation : MonoBehaviour
{
    public TextMeshProUGUI MoneyLabel;
    public TextMeshProUGUI CountLabel;
    public float Lifetime = 1f;

    long money;
    int count;

    public long Money
    {
        get => money;
        set
        {
            money = value;
            MoneyLabel.text = "+$" + money.Shrink();
        }
    }

    public int Count
    {
        get => count;
        set
        {
            count = value;
            CountLabel.text = count > 1 ? "x " + count : "";
        }
    }

    public void Play()
    {
        GetComponent<Animator>().Rebind();
    }

    void Start()
    {
        Destroy(gameObject, Lifetime);
    }
}
