/*
 * A tappable bonus ticket that shows one of three icons for its bonus type and plays a progress
 * animation. When that animation reports completion through AnimationEvents, the ticket hides and
 * destroys itself. Tapping vibrates and raises CallbackClick for the owner to handle, and showing
 * the ticket snaps it horizontally near the right edge of the camera view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BonusTicket : MonoBehaviour
{

    public UnityEngine.UI.Button HitArea;

    public Image State_Speed;

    public Image State_Money;

    public Image State_DoubleFinish;

    public Animator ProgressAnimator;
    BonusTicket.States _state;
    public   Action CallbackClick;
    public BonusTicket.States State
    {
        get => _state;
        set
        {
            _state = value;
             Debug.Log ("Bonus state:"+ _state);
            // None leaves all three icons as they were.
            switch (_state)
            {
                case States.Speed:
                    State_Speed.gameObject.SetActive(true);
                    State_Money.gameObject.SetActive(false);
                    State_DoubleFinish.gameObject.SetActive(false);
                    break;
                case States.Money:
                    State_Speed.gameObject.SetActive(false);
                    State_Money.gameObject.SetActive(true);
                    State_DoubleFinish.gameObject.SetActive(false);
                    break;
                case States.DoubleFinish:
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
               // Visible width in world units: with orthographicSize 5 and aspect 2 the width is
               // 20, so x becomes 20 / 2 - 1.3 = 8.7, which is 1.3 units inside the right edge
               // when the camera is centred at x 0.
               var screenWidth=Camera.main.orthographicSize*2*Camera.main.aspect;
                GetComponent<RectTransform>().transform.position = new Vector2(screenWidth / 2-1.3f,
                    GetComponent<RectTransform>().transform.position.y);
            }
        }
    }
    void AnimationComplete()
    {
        IsShow = false;
        Destroy(gameObject);
    }
    void Start()
    {
        // The hook is assigned in Start, so the animator object must carry an AnimationEvents
        // component.
        ProgressAnimator.GetComponent<AnimationEvents>().CallbackComplete = AnimationComplete;
        HitArea.onClick.AddListener(BonusTakedHandler);
    }

    void BonusTakedHandler()
    {
        DeviceUtils.Vabrate();
        if (CallbackClick != null)
            CallbackClick();
    }

    void OnEnable()
    {
        // Rebind restarts the progress animation from its beginning on every enable, and OnDisable
        // freezes it with speed 0.
        ProgressAnimator.Rebind();
        ProgressAnimator.speed=1;
    }

    void OnDisable()
    {
     ProgressAnimator.speed=0;
    }

    
    void Update()
    {
    }


    public enum States
    {
        Speed,
        Money,
        DoubleFinish,
        None
    }
}
