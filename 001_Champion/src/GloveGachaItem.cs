/*
 * Displays one gear reward card in the glove gacha reveal. Init fills in the name, type, icons and
 * rarity background, hides the stars and auras and plays the reset animation. A click through
 * OnAnimationStart plays the open animation once. OnRarityEffectStart then reveals one star per
 * rarity level before calling the completion action passed to Init and stopping the card's auto
 * event.
 */
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;
using System.Collections;
using TelteRex;

public class GloveGachaItem : MonoBehaviour
{
    [SerializeField]
    UILabel gloveName;
    [SerializeField]
    UILabel gloveTypeLabel;
    [SerializeField]
    UISprite gloveTypeIcon;
    [SerializeField]
    UIResourceTexture gloveIcon;
    [SerializeField]
    UIResourceTexture boxIcon;
    [SerializeField]
    TweenPosition positionAnim;
    [SerializeField]
    UISprite panelSprite;
    [SerializeField]
    GameObject goldOutline;
    [SerializeField]
    GameObject[] auraEffects;
    [SerializeField]
    GameObject highRarityEffect;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    GameObject[] rarityObjects;
    [SerializeField]
    Animation effectAnimation;
    [SerializeField]
    string animationName;
    [SerializeField]
    BoxCollider clickCollider;

    /// <summary>
    /// Star spacing for each rarity, indexed by rarity minus one.
    /// </summary>
    public int[] starInterval;

    bool isDone = false;
    GearItemData item;
    Coroutine rarityEffect = null;
    System.Action onAnimationEndFunction;
    UIAutoEventControl _eventControl;


    public float starYposition = 189f;

    /// <summary>
    /// Looked up on this GameObject on first use and cached; it stays null if the component is
    /// absent, which OnAnimationEnd checks for.
    /// </summary>
    public UIAutoEventControl eventControl
    {
        get
        {
            if (_eventControl == null)
                _eventControl = GetComponent<UIAutoEventControl>();
            return _eventControl;
        }
    }

    /// <summary>
    /// A null item leaves the card unchanged. Re-enabling the collider and stopping the star
    /// coroutine lets a reused card be clicked again and start from zero stars.
    /// </summary>
    public void Init(GearItemData itemdata, Texture boxTexture, System.Action animationEnd)
    {
        if (itemdata == null)
            return;

        clickCollider.enabled = true;
        isDone = false;
        item = itemdata;
        onAnimationEndFunction = animationEnd;

        boxIcon.mainTexture = boxTexture;
        boxIcon.ResetAspectRatio();

        gloveName.text = StringTable.Instance.GetItem(item.nameID);
        gloveTypeLabel.text = StringTable.Instance.Format("Scene_CachaResult_GlovesTypeDesc_Color", new object[] { StringTable.Instance.GetItem(item.mainOptionTypeString) });

        gloveTypeIcon.SetMainOptionTypeSprite(item.mainOptionType);
        gloveIcon.mainTexture = TextureExtensions.GetResourceIcon(item.itemID);
        panelSprite.spriteName = item.rarity.GetBackSpriteName();

        // The gold outline marks only the table's maximum glove rarity.
        goldOutline.SetActive(item.rarity == GameItemTable.Instance.GloveMaxRarity);

        ResetRarityArray();
        ResetAuraEffect();

        if (positionAnim != null)
        {
            positionAnim.PlayForward();
        }

        effectAnimation.Play("GachaItemReset");
    }

    void ResetRarityArray()
    {
        if (rarityEffect != null)
        {
            StopCoroutine(rarityEffect);
            rarityEffect = null;
        }

        for (int i = 0; i < rarityObjects.Length; i++)
        {
            rarityObjects[i].SetActive(false);
        }

        grid.Reposition();

        // Centers the star row. With an interval of 40 and rarity 5, x = 40 * 4 * -0.5 = -80, so
        // five cells 40 apart sit evenly around the origin at height starYposition.
        int gridInterval = GetInterval(item.rarity);
        grid.transform.localPosition = new Vector3(gridInterval * (item.rarity - 1) * -0.5f, starYposition, 0f);
        grid.cellWidth = GetInterval(item.rarity);
    }

    void ResetAuraEffect()
    {
        for (int i = 0; i < auraEffects.Length; i++)
        {
            if (auraEffects[i] == null)
                continue;

            auraEffects[i].SetActive(false);
        }
    }

    public void ActiveAuraEffect()
    {
        // Rarity above 3 adds the high-rarity effect. The aura at index rarity minus one requires
        // auraEffects to have at least rarity entries, and rarity 0 shows no aura.
        highRarityEffect.SetActive(item.rarity > 3);

        int idx = item.rarity - 1;
        if (idx >= 0 && auraEffects[idx] != null)
        {
            auraEffects[idx].SetActive(true);
        }
    }

    void OnRarityEffectStart()
    {
        rarityEffect = StartCoroutine(RarityEffectStart());
    }

    IEnumerator RarityEffectStart()
    {
        // Stars appear one at a time, 0.2 s apart with a sound each, so rarity 5 takes about one
        // second before OnAnimationEnd runs.
        for (int i = 0; i < item.rarity; i++)
        {
            yield return YieldInstructionCache.WaitForSeconds(0.2f);
            AudioController.Play("UI_Gloves_CountStars");
            rarityObjects[i].SetActive(true);
            grid.Reposition();
        }

        isDone = true;
        OnAnimationEnd();
    }

    int GetInterval(int grade)
    {
        // Returns 0 when starInterval is missing or shorter than the grade.
        if (starInterval == null || starInterval.Length < grade)
            return 0;

        return starInterval[grade - 1];
    }

    public void OnAnimationStart()
    {
        // The disabled collider doubles as an opened flag, so later clicks and OnImmediatlyOpen
        // calls do nothing until Init enables it again.
        if (clickCollider.enabled == false)
            return;

        if (effectAnimation.IsPlaying(animationName) == false)
        {
            effectAnimation.Play(animationName);
        }

        clickCollider.enabled = false;
    }

    void OnAnimationEnd()
    {
        // Without a completion action, the auto event is not stopped either.
        if (onAnimationEndFunction == null) return;

        onAnimationEndFunction();

        if (eventControl != null)
            eventControl.StopEvent();
    }

    void OnPlayAudio(string audioName)
    {
        AudioController.Play(audioName);
    }

    #region [Debuging AnimationName]

    public void SetAnimationName(string _name)
    {
        // An empty name keeps the current animation name.
        if (string.IsNullOrEmpty(_name))
            return;

        animationName = _name;
    }

    #endregion [Debuging AnimationName]
}
