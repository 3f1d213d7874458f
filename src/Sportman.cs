using UnityEngine;

public class Sportman : MonoBehaviour
{
    public Sprite[] Skins;

    int currentSkin;

    public int CurrentSkin
    {
        get => currentSkin;
        set
        {
            currentSkin = value;
            GetComponent<SpriteRenderer>().sprite = Skins[currentSkin];
        }
    }

    void Awake()
    {
        // A spawned athlete gets a random skin; a restored one is given its saved skin afterwards.
        CurrentSkin = Random.Range(0, Skins.Length);
    }
}
