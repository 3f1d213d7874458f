/*
 * A stadium fan sprite that plays one of 18 randomly chosen clips, draws in front when it sits
 * lower on screen, and does an ovation every 5 seconds divided by the bonus speed factor. MoneyUp
 * pays GameInfo and gathers nearby cheering fans into one money popup, drawing lines from each fan
 * to the popup and hiding them 0.4 seconds later. The isMoneyUp and isOvation flags are read
 * across fans, so a fan joins at most one group per ovation. While isFirst is positive, a HelpFans
 * hint follows the fan and trigger contacts use it up.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleUtils;
using UnityEngine;

public class Fan : MonoBehaviour
{
    public int isFirst { get; set; }
    public int Cell
    {
        get;
        set;
    }

    private int currentFan;
    public int CurrentFan
    {
        get => currentFan;
        set
        {
            currentFan = value;
            Animator.SetFloat(Direction, 0);
            // Playing from time 0 with Direction 0 restarts the chosen clip at rest; Ovation
            // replays the same clip with Direction 1.
            Animator.Play(Fans[CurrentFan], 0, 0);
        }
    }

    int Direction = Animator.StringToHash("Direction");
    Animator Animator;
    int[] Fans;

    public MoneyAnimation PrefabMoneyGrowth;

    public GameInfo GameInfo;

    void Awake()
    {
        GameInfo = transform.parent.GetComponentInParent<GameInfo>();
        Animator = GetComponent<Animator>();
        Fans = new int[18];
        for (int i = 0; i < Fans.Length; i++)
        {
            Fans[i] = Animator.StringToHash("fan_" + i);
        }

        CurrentFan = Mathf.FloorToInt(SimpleMath.GetRandomNumber(0, Fans.Length));
        // The sorting order is -100 times y: a fan at y 2 gets -200 and one at y -1 gets 100, so
        // lower fans draw in front.
        GetComponent<SpriteRenderer>().sortingOrder = (int)(transform.position.y * 100 * -1);
    }

    Transform Help;

    void Start()
    {
        ActivateTutor();
    }

    bool isOvation = false;

    public void Ovation()
    {
        // Repeat calls are ignored until AnimationComplete clears isOvation.
        if (isOvation)
            return;
        isOvation = true;
        Animator.SetFloat(Direction, 1f);
        Animator.Play(Fans[CurrentFan], 0, 0);
        // The tutorial hint is looked up again 2 seconds later.
        Invoke("ActivateTutor", 2);
    }

    void ActivateTutor()
    {
        if (isFirst > 0)
        {
            GameObject help = GameObject.Find("HelpFans");
            if (help != null)
            {
                Help = help.transform;
            }
        }
    }

    void AnimationComplete()
    {
        isMoneyUp = false;
        isOvation = false;
        Animator.Play(Fans[CurrentFan], 0, 0);
        Animator.SetFloat(Direction, 0);
    }

    static Fan[] fans;

    MoneyAnimation MoneyGrowth;

    public bool isMoneyUp = false;

    void MoneyUp()
    {
        try
        {
            GameInfo.MoneyUp(GameInfo.FanaticMoneyGrowth);
            // Searches every Fan under the grandparent, so this fan is also a candidate.
            fans = transform.parent.transform.parent.GetComponentsInChildren<Fan>();
            if (fans!= null)
            {
                List<Fan> fansList = new List<Fan>();
                for (int i = 0; i < fans.Length; i++)
                {
                    // A fan joins if it is cheering, is not already grouped and lies within 1 unit
                    // of this fan's parent.
                    if (fans[i] != null && fans[i].isMoneyUp == false && fans[i].isOvation == true
                                        && Vector2.Distance(transform.parent.position, fans[i].transform.position) <
                                        1)
                    {
                        fans[i].GetComponent<LineRenderer>().enabled = true;
                        fans[i].isMoneyUp = true;
                        fansList.Add(fans[i]);
                    }
                }

                if (fansList.Count > 0)
                {
                    MoneyGrowth = Instantiate(PrefabMoneyGrowth, transform.parent.transform.parent, false);
                    // The popup goes at the average position: fans at x 0, 2 and 4 put it at x 2.
                    MoneyGrowth.transform.position = FindCenterPoint(fansList.ToArray(), false);
                    MoneyGrowth.Count = fansList.Count;
                    MoneyGrowth.Money = GameInfo.FanaticMoneyGrowth;
                    MoneyGrowth.Play();

                    Color[] colors = new Color[]
                    {
                        Color.blue / 1.1f, Color.cyan / 1.1f, Color.green / 1.1f, Color.red / 1.1f, Color.yellow / 1.1f,
                        Color.blue / 1.1f,
                        Color.blue / 1.2f, Color.cyan / 1.2f, Color.green / 1.2f, Color.red / 1.2f, Color.yellow / 1.2f,
                        Color.blue / 1.2f
                    };
                    for (int k = 0; k < colors.Length; k++)
                    {
                        colors[k].a = 1f;
                    }

                    for (int j = 0; j < fansList.Count; j++)
                    {
                        fansList[j].GetComponent<LineRenderer>().SetPosition(0,
                            fansList[j].transform.position + Vector3.up / 2f);
                        fansList[j].GetComponent<LineRenderer>().SetPosition(1,
                            MoneyGrowth.transform.position + Vector3.up);
                    }

                    StartCoroutine(WaitForEndMoneyShowUp(fansList));
                }
                else
                {
                    for (int i = fansList.Count-1; i > 0; i--)
                    {
                        fansList.RemoveAt(i);
                    }

                    fansList = null;
                }
            }
            else
            {
                MoneyGrowth = Instantiate(PrefabMoneyGrowth, transform.parent, false);
                MoneyGrowth.transform.position = transform.position;
                MoneyGrowth.Money = GameInfo.FanaticMoneyGrowth;
                MoneyGrowth.Play();
            }
        }
        catch
        {
        }
    }

    IEnumerator WaitForEndMoneyShowUp(List<Fan> fans)
    {
        // After 0.4 seconds the lines are hidden; isMoneyUp stays set until each fan's own
        // AnimationComplete clears it.
        yield return new WaitForSeconds(0.4f);
        try
        {
            for (int i = 0; i < fans.Count; i++)
            {
                fans[i].GetComponent<LineRenderer>().enabled = false;
            }

            for (int i = fans.Count-1; i > 0; i--)
            {
                fans.RemoveAt(i);
            }
        }
        catch
        {
        }
    }

    private Vector3 FindCenterPoint(Fan[] gos, bool alg)
    {
        Vector3 center = new Vector3(0, 0, 0);
        float i = 0;
        foreach (Fan var in gos)
        {
            center += var.transform.position;
            i++;
        }

        // Callers pass only non-empty groups, so the divisor is at least 1.
        return center / i;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each trigger contact while a hint is held uses one tutorial step. The last step destroys
        // the hint, and earlier steps move it far off screen and drop the reference until
        // ActivateTutor finds it again.
        if (isFirst > 0)
        {
            if (Help)
            {
                isFirst--;
                if (isFirst <= 0)
                    Destroy(Help.gameObject);
                else
                {
                    Help.transform.position = new Vector3(9999999, 999999, 9999999);
                    Help = null;
                }
            }
        }
    }

    float TimeOvation;

    void FixedUpdate()
    {
        if (GameInfo.current == null)
            return;
        // With BonusSpeedFactor 2 the threshold is 2.5 seconds, so ovations come twice as often.
        if (TimeOvation > 5 / GameInfo.current.BonusSpeedFactor)
        {
            Ovation();
            TimeOvation = 0;
        }

        TimeOvation += Time.fixedDeltaTime;
        if (isFirst > 0)
        {
            if (Help != null)
                Help.position = new Vector3(transform.position.x + 0.35f, transform.position.y - 1.5f, 0);
        }
    }
}
