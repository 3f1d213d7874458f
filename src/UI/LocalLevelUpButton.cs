/*
 * Runs an upgrade button that shows a level and a price. It switches between the Growth look
 * (growth image on, animator running, growth sprite) and the Default look, driven by MoneyEnough
 * or State. A click in the Growth state invokes OnClick with the GameObject's name. An sint under
 * the key "LocalLevelUpButton_First" decides whether a help marker is placed next to the button
 * named "AthleteButton". Pointer down greys the button and pauses the animator; pointer up or a
 * handled click restores both. The State setter reads IsFirst, so it calls Start itself when
 * IsFirst has not been created yet.
 */
using System;

using JalsaZo.Saves.Variables;

using SimpleUtils;

using TMPro;

using UnityEngine;

using UnityEngine.EventSystems;

using UnityEngine.UI;



namespace UI
{
    public class LocalLevelUpButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum States
        {
            Growth = 0,
            Default = 1
        }



        public ParticleSystem Particles;

        public TextMeshProUGUI LevelLabel;

        public TextMeshProUGUI PriceLabel;

        public Image StateRenderer;

        public Sprite STATE_GROWTH;

        public Sprite STATE_DEFAULT;

        public Image Growth;

        public sint IsFirst;

        public Action<string> OnClick;

        /// <summary>
        /// Hashed once per instance so SetFloat does not hash the parameter name on every state
        /// change.
        /// </summary>
        public int AnimatorSpeed = Animator.StringToHash("Speed");



        private Transform Help;

        private bool isClick;

        private long cost;

        private long level;

        private States state;

        private bool moneyEnough;

        private Vector3 oldScale;

        private bool _pressed;

        /// <summary>
        /// Tint applied while the pointer is held down.
        /// </summary>
        private Color GRAY = new Color(0.8f, 0.8f, 0.8f);



        private void Start()
        {
            // The start value is 1 when the level is 1 or less, otherwise -1. For example, at
            // level 1 the help can appear twice: the first click lowers the value to 0, which
            // still passes the >= 0 check, and the second click lowers it to -1.
            IsFirst = new sint("LocalLevelUpButton_First", GameInfo.current.Level <= 1 ? 1 : -1);

            oldScale = StateRenderer.transform.localScale;

            // Start may already have run from the State setter: the listener is added once.
            GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(ClickHandler);
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClickHandler);
        }



        private void OnTriggerExit2D(Collider2D collision)
        {
            isClick = false;
        }



        public long Cost
        {
            get { return cost; }
            set
            {
                // Unchanged costs skip rebuilding the label; otherwise the label is "$" followed
                // by the xShrink text.
                if (cost == value) return;

                cost = value;

                PriceLabel.text = "$" + SimpleMath.ConvertLongToString(cost);
            }
        }



        public long Level
        {
            get { return level; }
            set
            {
                if (level == value) return;

                level = value;

                LevelLabel.text = "LVL." + level;

                // Level 100 or more shows MAX, forces the Default look and returns before the
                // particles play.
                if (level >= 100)
                {
                    PriceLabel.text = "MAX";

                    State = States.Default;

                    return;
                }

                // Setting level 1 plays no effect. Any other change, for example 4 to 5, spawns a
                // particle child that is destroyed after its main duration.
                if (level == 1) return;

                var particles = Instantiate(Particles, transform);

                particles.Play();

                Destroy(particles.gameObject, particles.main.duration);
            }
        }



        /// <summary>
        /// Shows the same MAX and Default look as the level 100 branch, without changing the level.
        /// </summary>
        public void Max()
        {
            PriceLabel.text = "MAX";

            State = States.Default;
        }



        public States State
        {
            get { return state; }
            set
            {
                // The state is stored before the null check, so the getter and ClickHandler see it
                // even when the images are not assigned.
                state = value;

                if (Growth == null || StateRenderer == null) return;

                if (state == States.Growth)
                {
                    Growth.gameObject.SetActive(true);

                    GetComponent<Animator>().SetFloat(AnimatorSpeed, 1f);

                    StateRenderer.overrideSprite = STATE_GROWTH;

                    if (IsFirst == null) Start();

                    // The marker sits 0.35 units right of and 1 unit above the button.
                    if (name == "AthleteButton" && IsFirst.Value >= 0)
                    {
                        var help = GameObject.Find("HelpButtonAthlete");

                        if (help != null)
                        {
                            Help = help.transform;

                            Help.position = new Vector3(transform.position.x + 0.35f, transform.position.y + 1f, 0f);
                        }
                    }
                }

                else if (state == States.Default)
                {
                    Growth.gameObject.SetActive(false);

                    // Rebind returns the animator to its default pose before speed 0 freezes it.
                    GetComponent<Animator>().Rebind();

                    GetComponent<Animator>().SetFloat(AnimatorSpeed, 0f);

                    StateRenderer.overrideSprite = STATE_DEFAULT;
                }
            }
        }



        public bool MoneyEnough
        {
            get { return moneyEnough; }
            set
            {
                moneyEnough = value;

                // True gives the Growth look and false the Default look, so an affordable button
                // is the only clickable one.
                State = moneyEnough ? States.Growth : States.Default;
            }
        }



        private void ClickHandler()
        {
            // A click in the Default state does nothing: no vibration, no OnClick.
            if (GameInfo.current == null || State == States.Default) return;

            DeviceUtils.Vabrate();

            Debug.Log("isFirst: " + IsFirst + " : Help - " + Help);

            if (Help != null && IsFirst.Value >= 0)
            {
                // The marker is moved far away rather than deactivated, so GameObject.Find, which
                // finds only active objects, can still find it when the setter runs again.
                Help.position = new Vector3(9999999f, 999999f, 9999999f);

                Help = null;

                IsFirst.Value--;
            }

            isClick = true;

            if (OnClick != null) OnClick(name);

            // Clears the pressed look in case the click completes without OnPointerUp restoring
            // it.
            _pressed = false;

            StateRenderer.color = Color.white;

            GetComponent<Animator>().enabled = true;
        }



        public void OnPointerDown(PointerEventData eventData)
        {
            _pressed = true;

            Debug.Log("DOWN");

            StateRenderer.color = GRAY;

            // The animator is paused while the button is held and re-enabled on release or click.
            GetComponent<Animator>().enabled = false;
        }



        public void OnPointerUp(PointerEventData eventData)
        {
            _pressed = false;

            Debug.Log("UP");

            StateRenderer.color = Color.white;

            GetComponent<Animator>().enabled = true;
        }
    }
}
