using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fan zone: its child transforms are the seats. Fans are spawned, as SpawnPoint does for
/// athletes, while there are fewer than the current location's FansLevel and a seat is free.
/// </summary>
public class SpawnFanzone : MonoBehaviour
{
    public int MaxFans;

    public int CurrentFans = 0;

    private void Update()
    {
        if (GameInfo.current == null) return;

        MaxFans = (int)GameInfo.current.location[GameInfo.current.CurrentLocation].FansLevel;

        if (CurrentFans < MaxFans)
        {
            Spawn(null);
        }
    }

    public void Spawn(FanData fanData)
    {
        List<int> freeCells = new List<int>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).childCount == 0)
            {
                freeCells.Add(i);
            }
        }

        int cell = fanData == null ? (freeCells.Count > 0 ? freeCells[Random.Range(0, freeCells.Count)] : -1) : fanData.Cell;
        if (cell < 0 || cell >= transform.childCount) return;

        Fan fan = Instantiate(Resources.Load<Fan>("Fans/Fan"), transform.GetChild(cell), false);
        fan.Cell = cell;
        if (fanData == null)
        {
            // The first fan of a new game leads the tutorial hint.
            fan.isFirst = CurrentFans == 0 ? 2 : 0;
        }
        else
        {
            fan.CurrentFan = fanData.Skin;
        }

        CurrentFans++;
    }
}
