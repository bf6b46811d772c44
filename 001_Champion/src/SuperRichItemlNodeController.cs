/*
 * Decides which item nodes are shown in a preview scene and poses a character among them. On
 * enable it finds every SuperRichItemlNode, including inactive ones, and deactivates them. In a
 * loading scene it then activates nodes at once and places a posed copy of the opponent. Otherwise
 * it takes the purchase data, or the player's equipped data when there is none, and registers
 * itself with the menu mode. It then poses the player and activates the matching nodes one per
 * frame. On disable it removes the opponent copy, clears the purchase data, re-enables the
 * player's state machine and unregisters from the menu mode. Setting the static isDirty flag makes
 * the next LateUpdate reactivate every child of the active nodes.
 */
using UnityEngine;
using System.Collections;
using Evdebex.SuperRich;
using Champion.SceneManagement;
using System.Collections.Generic;

public class SuperRichItemlNodeController : MonoBehaviour
{
    /// <summary>
    /// Static, so any code can raise it; the LateUpdate of a running controller reads it and clears
    /// it.
    /// </summary>
    public static bool isDirty = false;

    [SerializeField]
    private GameObject _playerPosition;
    private Character _playerObject;
    [SerializeField]
    private GameObject _playerPositionForMain;

    [SerializeField]
    private bool _isLoadingScene;
    private SuperRichSlot _curSlotData;
    private Object[] roots;
    /// <summary>
    /// Set in OnApplicationQuit, so OnDisable skips all of its teardown while the application shuts
    /// down.
    /// </summary>
    private bool quiting;

    void OnEnable()
    {
        // Resources.FindObjectsOfTypeAll also returns inactive nodes, so nodes deactivated here
        // can be switched back on later from this array.
        roots = Resources.FindObjectsOfTypeAll(typeof(SuperRichItemlNode));

        for (int i = 0; roots.Length > i; ++i )
        {
            SuperRichItemlNode node = roots[i] as SuperRichItemlNode;
            if (node == null)
            {
                continue;
            }
            // Deactivating a node runs its OnDisable, which destroys its preview. Reactivating it
            // runs Invalidate, which builds the preview again.
            node.gameObject.SetActive(false);
        }

        if (_isLoadingScene)
        {
            // 배틀 초이스을 보여줄때 모든 아이템을 다 보여준다.
            Init();
            SetOpponentCharacter();
        }
        else
        {
            // 구입하려고 하는 아이템 하나만 출력
            _curSlotData = MonoSingleton<PCDataManager>.instance.GetPurchaseData();
            
            // PurchaseData 가 존재하지 않을시에 현재 장착 아이템을 출력한다.
            if (_curSlotData == null)
                _curSlotData = MonoSingleton<PCDataManager>.instance.GetMyEquipData();

            SetControllerToMenuMode(true);
            SetPlayerCharacterAnim();
            // The coroutine activates at most one node per frame, yielding after each array entry
            // it inspects.
            StartCoroutine("InitAsync");
        }
    }

    private IEnumerator InitAsync()
    {
        for (int i = 0; roots.Length > i; ++i)
        {
            SuperRichItemlNode node = roots[i] as SuperRichItemlNode;
            if (node == null)
            {
                continue;
            }

            int itemID = node.getItemID;
            bool bEquip = IsEquipItem(itemID); ;
            // Item ID 0 is never shown, even if the equip check would match it.
            bool bActive = itemID != 0 && bEquip;

            node.gameObject.SetActive(bActive);

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// 기초 세팅.
    /// </summary>
    private void Init()
    {
        _curSlotData = MonoSingleton<PCDataManager>.instance.GetPurchaseData();

        // PurchaseData 가 존재하지 않을시에 현재 장착 아이템을 출력한다.
        if (_curSlotData == null)
            _curSlotData = MonoSingleton<PCDataManager>.instance.GetMyEquipData();

        for (int i = 0; roots.Length > i; ++i )
        {
            SuperRichItemlNode node = roots[i] as SuperRichItemlNode;
            if(node == null)
            {
                continue;
            }

            // 배틀 선택 화면에서는 무조건 SlotInitializerForEquiped만 켠다.
            // 배틀 선택 화면에서 임의 하나 가지고 있지 않는 '0(없음) 아이템' 인경우에도 SetActive(true)
            string respawnTag = EnumUtil<TargetTag>.Instance.GetEnumString(TargetTag.Respawn);
            // Respawn-tagged nodes are shown whatever their item ID, including 0.
            if (node.gameObject.CompareTag(respawnTag))
            {
                node.gameObject.SetActive(true);
            }
            else
            {
                int itemID = node.getItemID;
                bool bEquip = IsEquipItem(itemID);
                bool bActive = itemID != 0 && bEquip;
                node.gameObject.SetActive(bActive);
            }
        }
    }

    /// <summary>
    /// In a loading scene only the opponent's equipment is checked. Otherwise _curSlotData must be
    /// set, as OnEnable does before InitAsync starts. A slot whose equipped house, vehicle or staff
    /// ID is -1 counts the matching dummy item from Constants as equipped. Example: with
    /// equipped_vehicle_item_id at -1 and nItemID equal to SuperRich_Dummy_Vehicle, the result is
    /// true without asking the slot.
    /// </summary>
    private bool IsEquipItem( int nItemID)
    {
        if (_isLoadingScene)
        {
            return MonoSingleton<PCDataManager>.instance.IsEquipSuperRich_opponent(nItemID);
        }

        // 슈퍼리치 더미상품을 구매가능객채에 넣어두면 서버에서 동작을 안한다.
        // 때문에 서버 데이터 전송시에 +id(전송), 서버 저장/전송후 -id 해서 구해오기위해
        // 슈퍼리치 더미 아이템일경우에 서버로 부터 밥아온 상품ID를 강제로 더미로 셋팅
        // 따라서 예외처리 
        return (_curSlotData.equipped_house_item_id == -1 && nItemID == MonoSingleton<Constants>.instance.SuperRich_Dummy_House) ||
            (_curSlotData.equipped_vehicle_item_id == -1 && nItemID == MonoSingleton<Constants>.instance.SuperRich_Dummy_Vehicle) ||
            (_curSlotData.equipped_staff_item_id == -1 && nItemID == MonoSingleton<Constants>.instance.SuperRich_Dummy_Staff) ||
            _curSlotData.IsEquipSuperRich(nItemID);
    }

    void OnDisable()
    {
        if (quiting)
            return;

        if (_playerObject != null)
            GameObject.DestroyImmediate(_playerObject.gameObject);

        if (MonoSingleton<PCDataManager>.instance != null)
        {
            MonoSingleton<PCDataManager>.instance.ClearPurchaseData();
        }

        // 장비 미리보기 표시를 위해 비활성화 했던 FMS 다시 활성화.
        PlayMakerFSM fsm = GameManager.player.GetComponentInChildren<PlayMakerFSM>();
        if (fsm != null)
        {
            fsm.enabled = true;
        }

        Destroy();

        SetControllerToMenuMode(false);
    }

    private void LateUpdate()
    {
        if( isDirty )
        {
            // FindObjectsOfType returns only active nodes, so children of inactive nodes stay as
            // they are.
            RefreshObj();
            isDirty = false;
        }
    }

    void OnApplicationQuit()
    {
        quiting = true;
    }

    public void RefreshObj()
    {
        SuperRichItemlNode[] nodes = GameObject.FindObjectsOfType<SuperRichItemlNode>();

        foreach (SuperRichItemlNode node in nodes )
        {
            for (int i = 0; i < node.transform.childCount; ++i)
            {
                Transform t = node.transform.GetChild(i);
                t.gameObject.SetActive(true);
            }
        }
    }

    private void SetControllerToMenuMode(bool set)
    {
        // Only a MenuMode receives the reference; if the Menu game mode is not a MenuMode, nothing
        // is registered or cleared.
        var menuMode = MonoSingleton<GameModeManager>.instance.GetGameModeOfType(GameType.Menu) as MenuMode;

        if (menuMode != null)
        {
            if (set)
            {
                menuMode.SetSuperRichController(this);
            }
            else
            {
                menuMode.SetSuperRichController(null);
            }
        }
    }

    public void SetPlayerCharacterAnim()
    {
        if (_playerPositionForMain == null)
            return;


        PlayMakerFSM fsm = GameManager.player.GetComponentInChildren<PlayMakerFSM>();
        // The state machine is turned off so the pose can play; OnDisable turns it back on.
        fsm.enabled = false;

        string mode = MonoSingleton<PCDataManager>.instance.GetHouseScene(_curSlotData);
        // Example: a house scene mode of M gives the clip name M_pc.
        string animationName = string.Format("{0}_pc", mode);

        AnimationHelper helper = GameManager.player.GetComponentInChildren<AnimationHelper>();
        if (helper != null)
        {
            helper.Play(animationName, 0, false );
        }
        else
        {
            Animation anim = GameManager.player.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                anim.Play(animationName);
            }   
        }      
    }

    /// <summary>
    /// 상대 Object : 슈퍼리치 레이어로 체인지
    /// </summary>
    private void SetOpponentCharacter()
    {
        if (_playerPosition == null)
            return;

        _playerObject = Object.Instantiate<Character>
               (GameManager.enemy, _playerPosition.transform.position, _playerPosition.transform.rotation);

        _playerObject.transform.parent = _playerPosition.transform;
        // Assigning transform.parent keeps the copy's world pose, and the local scale is then set
        // to 72 on each axis.
        _playerObject.transform.localScale = new Vector3(72, 72, 72);

        PlayMakerFSM fsm = _playerObject.GetComponentInChildren<PlayMakerFSM>();
        fsm.enabled = false;

        // Change layer 
        int nlayer = LayerMask.NameToLayer(SuperRichItemlNode.SuperRichLayerName);

        _playerObject.gameObject.layer = nlayer;
        // The array includes the root's own transform, so the layer ends up on the whole
        // hierarchy.
        Transform[] transforms = _playerObject.GetComponentsInChildren<Transform>();
        foreach (Transform tr in transforms)
        {
            tr.gameObject.layer = nlayer;
        }

        string mode = _isLoadingScene ? SuperRichItemlNode.SuperRichLoading : MonoSingleton<PCDataManager>.instance.GetCurEquipHouseScene();
        string animationName = string.Format("{0}_pc", mode);

        // The pose is played on the opponent copy made above.
        AnimationHelper helper = _playerObject.GetComponentInChildren<AnimationHelper>();
        if (helper != null)
        {
            helper.Play(animationName, false);
        }
        else
        {
            Animation anim = _playerObject.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                anim.Play(animationName);
            }
        }
    }

    private void Destroy()
    {
        // Only the cached array slots are cleared; the nodes keep their state, and the next
        // OnEnable refills the array.
        for( int i =0; roots.Length > i; ++i )
        {
            roots[i] = null;
        }
    }
}
