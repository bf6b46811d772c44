/*
 * Shows the in-game auto-mode toggle. Refresh reads the static GameManager.autoMode flag and
 * whether auto mode is allowed. From these it sets the button's enabled state, the active
 * animation, the background sprite, the on/off text and a lock icon. It runs on enable, on Init,
 * on an outside change notice and after a click asks GameManager to toggle; disabling hides the
 * animation.
 */
using UnityEngine;
using Evdebex.GameItem;
using Evdebex.Shop;

public class UIInGameAutoMode : MonoBehaviour
{

    [SerializeField]
    TCImageButton stateButton;

    [SerializeField]
    GameObject activeAnim;

    [SerializeField]
    UISprite backGround;

    [SerializeField]
    GameObject onStateIcon;

    [SerializeField]
    GameObject activeText;

    [SerializeField]
    GameObject inactiveText;

    Coroutine animEndCheck;

    [SerializeField]
    float messageShowDuration = 5;

    public bool show
    {
        get { return this.gameObject.activeSelf; }
        set { this.gameObject.SetActive(value); }
    }

    public void Init()
    {
        Refresh();
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDisable()
    {
        ShowActiveFX(false);
    }

    void Play()
    {
        // Plays the sprite animation under activeAnim only when one exists.
        if (this.activeAnim == null || this.activeAnim.GetComponentInChildren<UISpriteAnimation>() == null)
            return;

        this.activeAnim.GetComponentInChildren<UISpriteAnimation>().Play();
    }

    public void Refresh()
    {
        bool bActive = GameManager.autoMode;

        if (this.stateButton != null)
        {
            // The button's isEnabled follows the active flag, not whether auto mode is allowed.
            this.stateButton.isEnabled = bActive;
        }

        ShowActiveFX(bActive);
        SetBackGround(bActive);
        SetText(bActive);

        UpdateStateIcons(MonoSingleton<GameManager>.instance.CanAutoMode());
    }

    private void SetBackGround(bool bActive)
    {
        // Three states: lock when auto mode is not allowed, otherwise progress while active and
        // enable while idle.
        if (MonoSingleton<GameManager>.instance.CanAutoMode())
        {
            if (bActive)
                this.backGround.spriteName = "Btn_Auto_progress";
            else
                this.backGround.spriteName = "Btn_Auto_enable";
        }
        else
        {
            this.backGround.spriteName = "Btn_Auto_lock";
        }
    }

    private void ShowActiveFX(bool show)
    {
        if (this.activeAnim != null)
        {
            this.activeAnim.SetActive(show);
        }

        if(show)
        {
            Play();
        }
    }

    private void SetText(bool on)
    {
        this.activeText.SetActive(on);
        this.inactiveText.SetActive(!on);
    }

    void UpdateStateIcons(bool Enable)
    {
        // The icon is shown when auto mode is not allowed.
        if (this.onStateIcon != null)
        {
            this.onStateIcon.SetActive(!Enable);
        }
    }

    public void OnAutoModeChange()
    {
        Refresh();
    }

    public void OnAutoModeClick()
    {
        InputManager.OnButtonPressed();

        if (MonoSingleton<GameManager>.available)
        {
            MonoSingleton<GameManager>.instance.ToggleAutoMode();
        }

        // Runs whether or not the toggle happened.
        Refresh();
    }
}
