/*
 * Links the UI buttons, the player and the enemies, and is reached through the static Instance.
 * Start collects the buttons and subscribes to each button's state event and to the player's
 * interact event. An interaction finds the closest button and either uses its effect or repairs
 * it. A state change to Dead applies a debuff or costs a heart, and a change to Healthy lifts the
 * debuff. LateUpdate draws the lightning bolt from the antenna to the nearest button, runs the
 * pause countdown that sets GameIsPause, and syncs the icons to the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DigitalRuby.LightningBolt;
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    /// <summary>
    /// StatsVisualUpdate overwrites this every LateUpdate from the pause countdown.
    /// </summary>
    public bool GameIsPause;
    public bool PlayerMenuIsOn;
    public bool IsPlayerJumpDecreased;
    public bool IsPlayerSpeedDecreased;
    public bool IsPlayerControlReversed;

    [Header("Player Properties")]
    public PlayerController Player_Controller;
    public CameraFollowing Camera_Follow;
    /// <summary>
    /// Check_PlayerAlive starts from this many hearts and subtracts one for each dead heart.
    /// </summary>
    private const int PlayerMaxHealth = 5;


    [Header("Game Properties")]
    public float PauseTimer = 8;
    public float Min_Interaction_Distance = 0.8f;

    [Header("UI Properties")]
    public GameObject UI_Parent;
    public GameObject Player_Menu;
    public UI_Button Player_Menu_Button;
    public GameObject PlayButtonIcon;
    public GameObject PauseIcon;
    public Animator PauseIconAnimator;
    public GameObject ConfusedAvatar;
    public GameObject fiftyPercentSpd;
    public GameObject fiftyPercentJump;
    public UI_Button EndButton;
    public GameObject ResetSign;

    [Header("DEBUG")]
    [SerializeField]
    private UI_Button[] All_Buttons;
    [SerializeField]
    private UI_Button[] PlayerMenu_Buttons;
    [SerializeField]
    private GameObject Antennna;
    [SerializeField]
    public LightningBoltScript Bolt;
    private float PauseTimerCountDown;
    private bool EndSequenceStarted;

    [SerializeField]
    public GameObject Level;

    public void Awake()
    {                
        Instance = this;        
    }
    public void OnDestroy()
    {
        Instance = null;
    }
    void Start()
    {        
        // Passing true also collects inactive buttons, so hidden buttons are subscribed and can be
        // picked as targets.
        All_Buttons = UI_Parent.GetComponentsInChildren<UI_Button>(true);
        PlayerMenu_Buttons = Player_Menu.GetComponentsInChildren<UI_Button>(true);

        foreach (var t in All_Buttons)
        {
            // The subscriptions are made once, for the buttons found at Start.
            t.UIButton_StateEvent += Handle_UIButtonStateChange;
        }

        
        Player_Controller.PlayerInteract += Handle_PlayerWantstoInteract;
    }

    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Reloads the start scene on Enter, only once the player is dead.
            if (!Check_PlayerAlive())
                SceneManager.LoadScene((int)SceneDirector.SceneIndex.start);
        }

        // The bolt shows only while some button lies within Min_Interaction_Distance of the
        // antenna.
        UI_Button closest = Get_ClosestUI(Antennna.transform.position);
        if (closest != null)
        {
            Bolt.gameObject.SetActive(true);
            Bolt.StartPosition = Antennna.transform.position;
            Bolt.EndPosition = closest.GetButtonPosition();

        }
        else
        {
            Bolt.gameObject.SetActive(false);
        }
        StatsVisualUpdate();
    }

    /// <summary>
    /// PlayerMenuButton, Pause and END are never returned, so type All means any other type in the
    /// given state. Without randomized, the first match in array order is returned, and null when
    /// nothing matches.
    /// </summary>
    public UI_Button Get_AvailableUI(UI_Button.UIButtonType _type = UI_Button.UIButtonType.All, UI_Button.UIButtonState _state = UI_Button.UIButtonState.Healthy, bool randomized = false, bool playermenu_only = false)
    {
        List<UI_Button> candidates = new List<UI_Button>();

        var UI_array = playermenu_only ? PlayerMenu_Buttons : All_Buttons;

        foreach (var t in UI_array)
        {
            if (t.GetButtonState() == _state)
            {
                if (t.ButtonType != UI_Button.UIButtonType.PlayerMenuButton && t.ButtonType != UI_Button.UIButtonType.Pause && t.ButtonType!= UI_Button.UIButtonType.END)
                    if (_type == UI_Button.UIButtonType.All ||_type == t.ButtonType)
                    {

                        candidates.Add(t);
                    }
            }
        }
        if (candidates.Count > 0)
        {
            
            if (randomized)
                return candidates[Random.Range(0, candidates.Count)];
            else
                return candidates[0];
        }
        else return null;
    }

    public UI_Button Get_ClosestUI(Vector2 _position)
    {
        // Without the includeInactive flag, only buttons active in the hierarchy are searched.
        UI_Button[] active_buttons = this.UI_Parent.GetComponentsInChildren<UI_Button>();
        // 100 works as "none found". The check below relies on it being larger than any distance
        // accepted.
        float closest_dist = 100;
        UI_Button closest_UI = null;

        foreach (var t in active_buttons)
        {
            float current_dist = Vector2.Distance(_position, t.GetButtonPosition());
            // A button must be both the nearest so far and within range: with the limit at 0.8,
            // buttons at 0.5 and 0.3 give the one at 0.3.
            if (t.gameObject.activeSelf && current_dist < closest_dist && current_dist < Min_Interaction_Distance)
            {
                closest_UI = t;
                closest_dist = current_dist;
            }
        }

        // EndButton is checked on its own, whether or not it sits under UI_Parent, and wins when
        // it is in range and nearer than the best button found.
        if (EndButton)
        {
            if (Vector2.Distance(_position, EndButton.GetButtonPosition()) < Min_Interaction_Distance)
                if (Vector2.Distance(_position, EndButton.GetButtonPosition()) < closest_dist)
                {
                      return EndButton;
                }
        }

        
        if (closest_dist < 100) 
        {
           
            return closest_UI;
        }
        else
            return null;
    }

    public bool Check_PlayerAlive()
    {
        // For example, two dead hearts leave 3, so the player is alive; five dead hearts leave 0,
        // so the player is dead.
        int health = PlayerMaxHealth;
        foreach (var t in All_Buttons)
        {
            if (t.ButtonType == UI_Button.UIButtonType.Heart && t.GetButtonState() == UI_Button.UIButtonState.Dead)
                health -= 1;
        }

        return health > 0;
    }

    public void Handle_PlayerWantstoInteract(Vector2 _position)
    {
        UI_Button interactable = Get_ClosestUI(_position);
        if (interactable != null)
        {
            // Healthy or Chased buttons perform their function; Dead or Attacked ones are repaired
            // in the branch below.
            if (interactable.GetButtonState() == UI_Button.UIButtonState.Healthy ||
            interactable.GetButtonState() == UI_Button.UIButtonState.Chased)
            {

                switch (interactable.ButtonType)
                {
                    case UI_Button.UIButtonType.Heart:
                        
                        // Using a working heart revives the first dead heart found and returns at
                        // once.
                        foreach (var t in All_Buttons) 
                        {
                            if (t.ButtonType == UI_Button.UIButtonType.Heart && t.ButtonState == UI_Button.UIButtonState.Dead)
                            { 
                                t.SetButtonState(UI_Button.UIButtonState.Healthy); return;
                            }
                        }
                        
                        break;
                    case UI_Button.UIButtonType.Pause:
                        // The first use pauses the game and starts the countdown; using it again
                        // during the pause only restarts the countdown and the icon animation.
                        if (!GameIsPause)
                        {
                            GameIsPause = true;
                            interactable.FillButton(GameIsPause);
                            PauseTimerCountDown = PauseTimer;
                        }

                        else
                        {
                            PauseTimerCountDown = PauseTimer;
                            PauseIconAnimator.Play("PauseIconMask",-1,0f);
                        }
                        
                        break;
                    case UI_Button.UIButtonType.PlayerMenuButton:
                        // StatsVisualUpdate also applies Player_Menu from this flag every frame.
                        PlayerMenuIsOn = !PlayerMenuIsOn;
                        Player_Menu.SetActive(PlayerMenuIsOn);
                        interactable.FillButton(PlayerMenuIsOn);
                        break;
                    case UI_Button.UIButtonType.Jump:
                        // Jump, Speed and ReverseControl each toggle a flag and pass the same
                        // value to the player and to the button's fill, so all three stay in step.
                        IsPlayerJumpDecreased = !IsPlayerJumpDecreased;
                        Player_Controller.DecreaseJump(IsPlayerJumpDecreased);
                        interactable.FillButton(IsPlayerJumpDecreased);
                        break;
                    case UI_Button.UIButtonType.Speed:
                        IsPlayerSpeedDecreased = !IsPlayerSpeedDecreased;
                        Player_Controller.SlowSpeed(IsPlayerSpeedDecreased);
                        interactable.FillButton(IsPlayerSpeedDecreased);
                        break;
                    case UI_Button.UIButtonType.ReverseControl:
                        IsPlayerControlReversed = !IsPlayerControlReversed;
                        Player_Controller.ReverseControl(IsPlayerControlReversed);
                        interactable.FillButton(IsPlayerControlReversed);
                        break;
                    case UI_Button.UIButtonType.END:
                        // The end sequence starts once; using END again while it runs does nothing.
                        if (EndSequenceStarted) break;
                        // Set before the coroutine starts, so a second press is ignored even in
                        // the same frame.
                        EndSequenceStarted = true;
                        interactable.FillButton(true);
                        StartCoroutine(EndSequence());
                        break;
                    default:
                        break;
                }
            }
            else if (interactable.GetButtonState() == UI_Button.UIButtonState.Dead ||
                interactable.GetButtonState() == UI_Button.UIButtonState.Attacked)
            {

                switch (interactable.ButtonType)
                {
                    case UI_Button.UIButtonType.Heart:
                        // Only these four types are repaired here; a Dead or Attacked Pause or END
                        // button is left as it is.
                        interactable.SetButtonState(UI_Button.UIButtonState.Healthy);
                        break;

                    case UI_Button.UIButtonType.ReverseControl:
                        interactable.SetButtonState(UI_Button.UIButtonState.Healthy);
                        break;
                    case UI_Button.UIButtonType.Speed:
                        interactable.SetButtonState(UI_Button.UIButtonState.Healthy);
                        break;
                    case UI_Button.UIButtonType.Jump:
                        interactable.SetButtonState(UI_Button.UIButtonState.Healthy);
                        break;
                    default:
                        break;
                }
            }
        }
    }


    /// <summary>
    /// A Dead button applies its debuff only if that debuff is off. A Healthy button lifts the
    /// debuff if it is on, cleanses the button and sets its fill to match the flag.
    /// </summary>
    public void Handle_UIButtonStateChange(UI_Button button)
    {
        switch (button.ButtonType)
        {
            case UI_Button.UIButtonType.Heart:
                {
                    if (button.ButtonState == UI_Button.UIButtonState.Dead)
                    {
                        // While at least one heart remains the player only takes a hit; otherwise
                        // control is cut, the reset sign shows and the death animation plays.
                        if (Check_PlayerAlive())
                            Player_Controller.PlayerOnHit();

                        else
                        {
                            Player_Controller.Controllable = false;
                            ResetSign.SetActive(true);
                            Player_Controller.PlayerOnDead();

                        }
                    }
                    else if (button.ButtonState == UI_Button.UIButtonState.Healthy)
                    {
                        button.CleanseButton();
                    }
                    break;
                }
            case UI_Button.UIButtonType.Pause:
                {
                    if (button.ButtonState == UI_Button.UIButtonState.Dead)
                    {
                        // Dead only switches pause on; the Healthy branch leaves GameIsPause as it
                        // is.
                        if (!GameIsPause) GameIsPause = !GameIsPause;
                    }
                    else if (button.ButtonState == UI_Button.UIButtonState.Healthy)
                    {
                        button.CleanseButton();
                        button.FillButton(GameIsPause);
                    }
                    break;
                }
            case UI_Button.UIButtonType.Jump:
                {
                    if (button.ButtonState == UI_Button.UIButtonState.Dead)
                    {
                        if (!IsPlayerJumpDecreased)
                        {
                            IsPlayerJumpDecreased = !IsPlayerJumpDecreased;
                            Player_Controller.DecreaseJump(IsPlayerJumpDecreased);
                        }
                    }
                    if (button.ButtonState == UI_Button.UIButtonState.Healthy)
                    {
                        if (IsPlayerJumpDecreased)
                        {
                            IsPlayerJumpDecreased = !IsPlayerJumpDecreased;
                            Player_Controller.DecreaseJump(IsPlayerJumpDecreased);
                        }
                        button.CleanseButton();

                        button.FillButton(IsPlayerJumpDecreased);
                    }
                    break;
                }
            case UI_Button.UIButtonType.ReverseControl:
                {

                    if (button.ButtonState == UI_Button.UIButtonState.Dead)
                    {
                        if (!IsPlayerControlReversed)
                        {
                            IsPlayerControlReversed = !IsPlayerControlReversed;
                            Player_Controller.ReverseControl(IsPlayerControlReversed);
                        }
                    }
                    else if (button.ButtonState == UI_Button.UIButtonState.Healthy)
                    {
                        if (IsPlayerControlReversed)
                        {
                            IsPlayerControlReversed = !IsPlayerControlReversed;
                            Player_Controller.ReverseControl(IsPlayerControlReversed);
                        }
                        button.CleanseButton();

                        button.FillButton(IsPlayerControlReversed);
                    }

                    break;
                }
            case UI_Button.UIButtonType.Speed:
                {
                    if (button.ButtonState == UI_Button.UIButtonState.Dead)
                    {
                        if (!IsPlayerSpeedDecreased)
                        {
                            IsPlayerSpeedDecreased = !IsPlayerSpeedDecreased;
                            Player_Controller.SlowSpeed(IsPlayerSpeedDecreased);
                        }
                    }
                    else if (button.ButtonState == UI_Button.UIButtonState.Healthy)
                    {
                        if (IsPlayerSpeedDecreased)
                        {
                            IsPlayerSpeedDecreased = !IsPlayerSpeedDecreased;
                            Player_Controller.SlowSpeed(IsPlayerSpeedDecreased);
                        }
                        button.CleanseButton();
                        button.FillButton(IsPlayerSpeedDecreased);
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    IEnumerator EndSequence()
    {
        // Seven bursts at the camera's own shakeDuration and intervalDuration.
        Camera_Follow.totalNumShakes = 7;
        Camera_Follow.isShaking = true;
        StartCoroutine(Camera_Follow.Shake());

        while (Camera_Follow.isShaking) yield return null;
        // The scene changes only after the shake coroutine has cleared isShaking; UI and level are
        // hidden first if they are assigned.
        if(UI_Parent)
        UI_Parent.SetActive(false);
        if (Level)
            Level.SetActive(false);
        SceneDirector.Instance.LoadEndScene(0.5f);
    }

    void StatsVisualUpdate()
    {
        // With PauseTimer at 8, the pause lasts about 8 seconds of frames until the countdown
        // drops below 0. The countdown starts at 0, so the first LateUpdate also counts as paused.
        if (PauseTimerCountDown >= 0)
        {
            PauseTimerCountDown -= Time.deltaTime;
            GameIsPause = true;
        }
        else
        {
            GameIsPause = false;
        }

        PauseIcon.SetActive(GameIsPause);
        // The pause and play icons are shown together during a pause.
        PlayButtonIcon.SetActive(GameIsPause);
        fiftyPercentJump.SetActive(IsPlayerJumpDecreased);
        fiftyPercentSpd.SetActive(IsPlayerSpeedDecreased);
        ConfusedAvatar.SetActive(IsPlayerControlReversed);
        Player_Menu.SetActive(PlayerMenuIsOn);
    }

}
