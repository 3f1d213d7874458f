using JalsaZo.Saves.Variables;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the stadium list: one button per build scene; an open stadium saves the game and loads its
/// scene, a closed one does nothing.
/// </summary>
public class StadiumButton : MonoBehaviour
{
    public Transform popupPanel;
    public GameObject NewMarker;
    public UnityEngine.UI.Button[] Stadiums;

    public sint isFirst;

    public bool NewLocation
    {
        get => NewMarker.activeSelf;
        set => NewMarker.SetActive(value);
    }

    void Awake()
    {
        if (isFirst == null)
        {
            isFirst = new sint("StadiumButton_isFirst", 0);
        }

        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClickHandler);
        for (int i = 0; i < Stadiums.Length; i++)
        {
            int index = i;
            Stadiums[i].onClick.AddListener(() => OpenStadium(index));
        }
    }

    void ClickHandler()
    {
        DeviceUtils.Vabrate();
        if (isFirst.Value > 0)
        {
            isFirst.Value--;
        }

        NewLocation = false;
        popupPanel.gameObject.SetActive(!popupPanel.gameObject.activeSelf);
    }

    void OpenStadium(int index)
    {
        // Stadium 0 is always open.
        if (index != 0 && !GameInfo.current.location[index].isOpen)
            return;

        GameInfo.current.Save();
        SceneManager.LoadScene(index);
    }
}
