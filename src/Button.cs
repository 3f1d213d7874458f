/*
 * An upgrade button drawn with sprites: it shows a level and a price, pulses in a growth animation
 * when the player can afford it and stays idle otherwise. Clicks come either from a trigger with a
 * collider tagged Mouse or from Update testing the mouse against the renderer bounds, and both
 * raise OnClick with the object's name. Pressing shades the sprite gray and pauses its animator
 * until release. For AthleteButton, a tutorial hint is placed beside it and destroyed on a click
 * while isFirst is positive.
 */
using System;
using TMPro;
using UnityEngine;
using GameAnalyticsSDK;
using SimpleUtils;

public class Button : MonoBehaviour
{
    /// <summary>
    /// Hashed animator parameter; setting it to 1 runs the growth animation and setting it to 0
    /// freezes it.
    /// </summary>
    public int AnimatorSpeed = Animator.StringToHash("Speed");

    public ParticleSystem Particles;
    public TextMeshProUGUI LevelLabel;

    public TextMeshProUGUI PriceLabel;

    public SpriteRenderer StateRenderer;

    public Sprite STATE_GROWTH, STATE_DEFAULT;

    public SpriteRenderer Growth;

    public int isFirst;

    Vector3 newScale = new Vector3(1.3f, 1.6f, 0);

    Color GRAY = new Color(0.8f, 0.8f, 0.8f);

    private Transform Help;

    Vector3 oldScale;

    private void Start()
    {
        oldScale = StateRenderer.transform.localScale;
    }

    public Action<string> OnClick;
    /// <summary>
    /// Blocks repeated trigger clicks until the Mouse collider leaves.
    /// </summary>
    bool isClick = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Mouse" && !isClick)
        {
            if (Help != null && isFirst > 0)
            {
                isFirst--;
                Destroy(Help.gameObject);
            }

            isClick = true;
            if (OnClick != null)
                OnClick(name);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        isClick = false;
    }

    long cost;

    public long Cost
    {
        get => cost;
        set
        {
            // Unchanged values skip relabeling, and because cost starts at 0, a first value of 0
            // leaves the label as it is.
            if (cost == value)
                return;
            cost = value;
            PriceLabel.text = ("$" + SimpleMath.ConvertLongToString(cost));
        }
    }

    long level;

    public long Level
    {
        get => level;
        set
        {
            if (level == value)
                return;
            level = value;
            LevelLabel.text = ("LVL." + level);
            // At level 100 or more the price reads MAX and the button is forced idle; below that,
            // every change except one to level 1 plays a particle burst.
            if (level >= 100)
            {
                PriceLabel.text = ("MAX");
                State = States.Default;
            }
            else
            {
                if (level != 1)
                {
                    ParticleSystem particle = Instantiate(Particles, transform);
                    particle.Play();
                    // The burst object is destroyed after its start lifetime.
                    Destroy(particle.gameObject, particle.startLifetime);
                }
            }
        }
    }

    public void Max()
    {
        PriceLabel.text = ("MAX");
        State = States.Default;
    }

    public enum States
    {
        Growth,
        Default
    }

    States state;

    public States State
    {
        get => state;
        set
        {
            state = value;
            // The state is stored even when the renderers are missing; only the visuals are
            // skipped.
            if (Growth == null || StateRenderer == null)
                return;
            switch (state)
            {
                case States.Growth:
                    // Growth gets a higher sorting order than Default, which lifts the growth
                    // sprite above the sprites around it.
                    Growth.sortingOrder = 3005;
                    GetComponent<Animator>().SetFloat(AnimatorSpeed, 1);
                    StateRenderer.sprite = STATE_GROWTH;
                    if (name == "AthleteButton" && isFirst > 0)
                    {
                        GameObject help = GameObject.Find("HelpButtonAthlete");
                        if (help != null)
                        {
                            Help = help.transform;
                            Help.position = new Vector3(transform.position.x + 0.35f, transform.position.y + 1f, 0);
                        }
                    }

                    break;

                case States.Default:
                    Growth.sortingOrder = 2999;
                    GetComponent<Animator>().Rebind();
                    GetComponent<Animator>().SetFloat(AnimatorSpeed, 0f);
                    StateRenderer.sprite = STATE_DEFAULT;
                    break;
            }
        }
    }

    bool moneyEnough;
    Vector3 mousePosition;

    public bool MoneyEnough
    {
        get => moneyEnough;
        set
        {
            moneyEnough = value;
            State = moneyEnough ? States.Growth : States.Default;
        }
    }

    void Update()
    {
        mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (GameInfo.current == null)
            return;
        // Mouse input is ignored while any of the three popups is open.
        if (GameInfo.current.BackRewardPopup.IsOpen || GameInfo.current.LevelUpPopup.IsOpen||GameInfo.current.StadiumButtom.popupPanel.gameObject.activeSelf)
            return;
        if (GetComponent<Renderer>().bounds.Contains(new Vector2(mousePosition.x,mousePosition.y)))
        {
            // Only an affordable Growth button reacts: a release inside its bounds clicks it, and
            // a press inside its bounds shades it and vibrates.
            if (State == States.Growth)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    if (Help != null && isFirst > 0)
                    {
                        isFirst--;
                        Destroy(Help.gameObject);
                    }

                    isClick = true;
                    if (OnClick != null)
                        OnClick(name);
                }
                else if(Input.GetMouseButtonDown(0))
                {
                    if (GetComponent<Renderer>().bounds.Contains(new Vector2(mousePosition.x,mousePosition.y)))
                    {
                        StateRenderer.color = GRAY;
                        GetComponent<Animator>().enabled = false;
                        DeviceUtils.Vabrate();
                    }
                  
                }
            }
        }
        
        // A release anywhere restores a grayed button, so pressing it and then dragging off still
        // resets its colour and animator.
        if (Input.GetMouseButtonUp(0))
        {
            if (StateRenderer.color==GRAY)
            {
                StateRenderer.color = Color.white;
                GetComponent<Animator>().enabled = true;
            }
        }   
    }
}
