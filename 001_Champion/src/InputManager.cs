/*
 * Reads input once per LateUpdate and turns it into CommandID commands for a Character. On touch
 * platforms a short swipe gives a left or right jab depending on the screen side, and a longer
 * swipe gives an uppercut or hook depending on its direction. On other platforms named input
 * buttons drive both the player and the enemy, whose button names carry an " (NPC)" suffix.
 * On-screen buttons call static handlers that mark the current frame so touch handling skips it.
 * In every path a set GameManager.keyRestrictions lets only the matching command through, and a
 * groggy target recovers instead of acting.
 */
using Evdebex.InGame;
using UnityEngine;
using System.Collections;

using Evdebex;
using Evdebex.MatchRound;

using Champion.UI;

public class InputManager : MonoSingleton<InputManager>
{
    /// <summary>
    /// Half of the larger screen dimension; a jab touch with x below it is a left jab.
    /// </summary>
    protected float _verticalCenter;

    protected bool _isCharControlInputActivation = false;
    protected bool _isBackInputActivation = true;

    protected bool buttonInput = false;
    protected float buttonInputTime = 0;

    /// <summary>
    /// 멀티 터치 사용 여부
    /// </summary>
    [SerializeField]
    private bool _isMultiTouchEnabled = false;

    protected Hashtable _touchPositions = new Hashtable();

    /// <summary>
    /// _slideLength is later stored squared, so swipe length can be compared with sqrMagnitude
    /// without a square root.
    /// </summary>
    protected float THUMB_PIXEL_SIZE = 64.0f;
    protected float _slideLength = 32.0f;
    public float _slideSensitivity = 1.0f;
    public float _uppercutAngle = 0.5f;

    /// <summary>
    /// 뒤로 가기 인풋 활성화 여부
    /// </summary>
    public bool IsBackInputActivation
    {
        get { return _isBackInputActivation; }
        set { _isBackInputActivation = value; }
    }

    /// <summary>
    /// 캐릭터 제어 인풋 활성화 여부
    /// </summary>
    public bool IsCharControlInputActivation
    {
        get { return _isCharControlInputActivation; }
        set
        {
            // In replay fight mode character control stays off whatever value is assigned.
            if(MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode) == true)
            {
                _isCharControlInputActivation = false;
                return;
            }

            _isCharControlInputActivation = value;
        }
    }

    /// <summary>
    /// 멀티터치 활성화 여부
    /// </summary>
    public bool isMultiTouchEnabled
    {
        get { return _isMultiTouchEnabled; }
        set 
        {
            // Unity's Input.multiTouchEnabled is written only when the value actually changes.
            if (_isMultiTouchEnabled == value)
                return;

            _isMultiTouchEnabled = value;
            Input.multiTouchEnabled = _isMultiTouchEnabled;
        }
    }

    /// <summary>
    /// 스와이프 발생 시 비추적 컴포넌트에 남는 궤적
    /// </summary>
    [SerializeField]
    private GameObject _gestureTrail;

    public bool isGestureTest = false;

    public bool ignoreTouchInputs
    { 
        get 
        {
            // Time.time stays the same within a frame, so this holds only in the frame where a
            // button press stored it, and InputUpdate then clears buttonInput.
            return buttonInput && Time.time <= buttonInputTime;
        }
    }

    void Start()
    {
        var size = Mathf.Max(Screen.currentResolution.width, Screen.currentResolution.height);
        // For example, a 1920x1080 resolution gives 960.
        _verticalCenter = size *0.5f;

        // With the default values 64 × 1 = 64, stored squared as 4096.
        _slideLength = THUMB_PIXEL_SIZE * _slideSensitivity;
        _slideLength *= _slideLength;

        Input.multiTouchEnabled = _isMultiTouchEnabled;
    }

    /// <summary>
    /// One trail per fingerId, up to 10; higher finger ids get no trail.
    /// </summary>
    GameObject[] _storedTrail = new GameObject[10];
    void MoveTrail(Touch t)
    {
        if (t.fingerId >= _storedTrail.Length)
            return;

        if(_storedTrail[t.fingerId] == null)
        {
            // Trails are created lazily under the UI panel root, one for each finger the first
            // time it moves.
            _storedTrail[t.fingerId] = GameObjectUtils.AttatchObject(MonoSingleton<UIPanelManager>.instance.PanelRoot, _gestureTrail);
        }

        // z = 1 gives ScreenToWorldPoint a distance in front of the UI camera.
        Vector3 newPos = new Vector3(t.position.x, t.position.y, 1.0f);
        _storedTrail[t.fingerId].transform.position = UICamera.mainCamera.ScreenToWorldPoint( newPos );
    }

    public void ShowGestureTrail(bool isShow)
    {
        for (int i = 0; i < _storedTrail.Length; i++)
        {
            if (_storedTrail[i] != null)
            {
                _storedTrail[i].SetActive(isShow);
            }
        }
    }

    public override void OnReset()
    {
    }

    public void InputUpdate()
    {
        // In the frame of a button press all input is skipped, Escape included, and the flag is
        // cleared so the next frame runs normally.
        if (ignoreTouchInputs)
        {
            buttonInput = false;
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && IsBackInputActivation)
        {
            MonoSingleton<GameManager>.instance.OnBackButton();
        }

        switch (Application.platform)
        {
            case RuntimePlatform.WP8Player:
            case RuntimePlatform.BlackBerryPlayer:
            case RuntimePlatform.TizenPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // Touch platforms use swipe input only; when a command was issued the method
                // returns.
                if (CheckInGameInputs() == true)
                    return;
                break;
            default:
                // Other platforms drive both fighters from buttons, the enemy through names ending
                // in " (NPC)".
                if (MonoSingleton<InputManager>.instance.IsCharControlInputActivation)
                {
                    CheckInputs(GameManager.player, "");
                    CheckInputs(GameManager.enemy, " (NPC)");
                }
                break;
        }
    }

    void CheckInputs(Character target, string keyPostfix)
    {
        // Only the player is gated by the activation flag, so the enemy's buttons still work while
        // player control is off.
        if (GameManager.IsPlayer(target) == true && MonoSingleton<InputManager>.instance.IsCharControlInputActivation == false)
            return;

        var commandIds = new[] {
            "Jab",
            "Hook",
            "Uppercut",
            "Evade",
            "Block",
            "Clinch",
            "MegaPunch"
        };

        var command = CommandID.Invalid;
        // Releasing Block is checked first; if it happened this frame no press is looked at.
        if (Input.GetButtonUp("Block" + keyPostfix))
        {
            command = target.CheckState(BoxerState.Block)
                ? CommandID.BlockRelease
                : CommandID.Invalid;
        }
        else
        {
            foreach (var commandId in commandIds)
            {
                var inputKey = commandId + keyPostfix;
                if (Input.GetButtonDown(inputKey) == false)
                    continue;

                string description = null;
                // Button names that are already CommandID values are used as they are; for the
                // others the axis sign picks a side suffix.
                if (EnumUtil<CommandID>.Instance.IsDefined(commandId))
                    description = commandId;
                else
                {
                    var axis = Input.GetAxis(inputKey);
                    if (GameManager.paused)
                    {
                        // While the game is paused the raw axis value is read in place of GetAxis.
                        axis = Input.GetAxisRaw(inputKey);
                    }
                    Input.ResetInputAxes();
                    // For example, "Hook" with axis 1 gives "Hook_R" and with axis 0 gives
                    // "Hook_L"; a name that is not a CommandID is dropped.
                    description = string.Format("{0}_{1}", commandId, axis > 0 ? "R" : "L");
                    if (EnumUtil<CommandID>.Instance.IsDefined(description) == false)
                        description = "";
                }

                if (string.IsNullOrEmpty(description))
                    continue;

                command = EnumUtil<CommandID>.Instance.Parse(description);
                // The first button pressed in commandIds order wins and the rest are ignored.
                break;
            }
        }

        // When keyRestrictions is set, only that exact command passes, and every other command is
        // discarded.
        if(command == CommandID.Invalid
            || (GameManager.keyRestrictions != CommandID.Invalid && GameManager.keyRestrictions != command))
        {
            return;
        }

        // A groggy target spends the input on recovering instead of running the command.
        if (target.isGroggy)
            target.RecoveryGroggy();
        else
        {
            DoCommand(command, target);
        }
    }

    /// <summary>
    /// Back is ignored while waiting on the server, while a panel is bringing, while playing, or
    /// while a popup is still showing; otherwise an open popup is cancelled, and with no popup the
    /// current mode is dismissed.
    /// </summary>
    public void OnBack()
    {
        if (UIWaitResponse.waiting)
            return;

        if (MonoSingleton<UIPanelManager>.available && MonoSingleton<UIPanelManager>.instance.isBringing)
            return;

        if (GameManager.playing)
            return;

        if (MonoSingleton<UIPopupManager>.instance.showing)
            return;

        var popup = MonoSingleton<UIPopupManager>.instance.CurPopup;
        if (popup != null)
        {
            popup.OnCancel();
            return;
        }
        MonoSingleton<GameManager>.instance.DismissMode();
    }

    void LateUpdate()
    {
        InputUpdate();
    }

    //================================================
    #region IN GAME INPUT
    public bool CheckInGameInputs()
    {
        CommandID command = CommandID.Invalid;

        // Swipes count only with touches down, a player present, a round or practice running, and
        // control enabled.
        if (Input.touchCount == 0
            || GameManager.player == null
            || (!GameManager.rounding && !GameManager.practiceMode)
            || !IsCharControlInputActivation)
        {
            return false;
        }

        bool isTouchCanceled = false;

        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began)
            {
                // Start positions are boxed Vector2 values in a Hashtable keyed by fingerId, hence
                // the `as Vector2?` read later.
                _touchPositions[t.fingerId] = t.position;
            }
            else if(t.phase == TouchPhase.Moved)
            {
                MoveTrail(t);
            }
            else if (t.phase == TouchPhase.Ended)
            {
                // Only the first touch that ends in a frame can become a command.
                if(isTouchCanceled == false)
                {
                    // The trail slot is emptied so that finger's next move creates a new trail
                    // object.
                    _storedTrail[t.fingerId] = null;

                    isTouchCanceled = true;

                    if (_touchPositions.ContainsKey(t.fingerId) == false)
                        continue;

                    var beganPosition = _touchPositions[t.fingerId] as Vector2?;
                    if (beganPosition == null)
                        continue;

                    var slide = t.position - beganPosition.Value;


                    // With the defaults, a slide of (30, 40) has sqrMagnitude 2500 < 4096, so it
                    // is a jab.
                    if (IsJab(slide))
                    {
                        command = t.position.x < _verticalCenter ? CommandID.Jab_L : CommandID.Jab_R;
                    }
                    else
                    {
                        // The slide is normalized so IsUppercut compares the unit y value with
                        // _uppercutAngle.
                        slide.Normalize();
                        if (IsUppercut(slide))
                            command = slide.x > 0f ? CommandID.Uppercut_L : CommandID.Uppercut_R;
                        else
                            command = slide.x > 0f ? CommandID.Hook_L : CommandID.Hook_R;
                    }

                    _touchPositions.Remove(t.fingerId);
                }
            }
        }

        // The same restriction filter as for button input.
        if(command == CommandID.Invalid || (GameManager.keyRestrictions != CommandID.Invalid && GameManager.keyRestrictions != command))
            return false;

        if( GameManager.player.isGroggy )
            GameManager.player.RecoveryGroggy();
        else
        {
            DoCommand(command);
        }

        return true;
    }
    
    public bool IsJab(Vector2 slide)
    {
        // Compares squared lengths, so a swipe shorter than the slide length counts as a jab.
        return slide.sqrMagnitude < _slideLength;
    }

    public bool IsUppercut(Vector2 slide)
    {
        // For example, a slide of (100, 20) normalizes to about (0.98, 0.20); 0.20 < 0.5 gives
        // Uppercut_L because x > 0.
        return Mathf.Abs(slide.y) < _uppercutAngle;
    }

    public static void OnButtonPressed()
    {
        // Returns early when there is no instance.
        if (MonoSingleton<InputManager>.instance == null)
            return;

        MonoSingleton<InputManager>.instance.buttonInput = true;
        MonoSingleton<InputManager>.instance.buttonInputTime = Time.time;
        // Clearing start positions keeps touches begun before the button press from later turning
        // into swipes.
        MonoSingleton<InputManager>.instance.ResetTouchPositions();
    }

    public void ResetTouchPositions()
    {
        _touchPositions.Clear();
    }

    public static void OnEvadeButtonPressed(bool left)
    {
        // A press in the same frame as an earlier button press is ignored.
        if (GameManager.player == null || MonoSingleton<InputManager>.instance.ignoreTouchInputs)
            return;

        OnButtonPressed();

        if ( GameManager.player.isGroggy )
            GameManager.player.RecoveryGroggy();
        else
            DoCommand( left ? CommandID.Evade_L : CommandID.Evade_R );
    }

    public static bool OnClinchButtonPressed()
    {
        if (GameManager.player == null || GameManager.player.isGroggy || MonoSingleton<InputManager>.instance.ignoreTouchInputs)
            return false;

        OnButtonPressed();

        DoCommand(CommandID.Clinch);
        return true;
    }

    public static bool OnMegaPunchButtonPressed()
    {
        // No mega punch while either fighter is clinching; GameManager.enemy is read here without
        // a null check.
        if (GameManager.player == null || GameManager.player.isClinching || GameManager.enemy.isClinching || MonoSingleton<InputManager>.instance.ignoreTouchInputs)
            return false;

        OnButtonPressed();

        DoCommand(CommandID.MegaPunch);
        return true;
    }

    static void DoCommand(CommandID command)
    {
        DoCommand(command, GameManager.player);
    }

    static void DoCommand(CommandID command, Character target)
    {
        // GameManager is told about player input before the command runs; enemy commands skip that
        // step.
        if (GameManager.IsPlayer(target) == true)
            GameManager.OnPlayerInput();

        target.Command(command);
    }
	#endregion
}
