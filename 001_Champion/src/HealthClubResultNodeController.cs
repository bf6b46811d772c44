/*
 * Stages the result screen's gym scene with the same flow as the main node: it dresses the shared
 * player from the training-character table, then shows one goods kind and its prop. The
 * SportingGoods overloads of Init resolve table data and pass it on to the full Init. Here the
 * full Init always plays the training sound. OnEnable takes over GameManager.player, so the node
 * enabled most recently holds it.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Gym;
using Evdebex.Xml;

public class HealthClubResultNodeController : MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this without a check, so it points at the instance that woke last.
	/// </summary>
	public static HealthClubResultNodeController instance;

	[SerializeField] private GameObject _playerPositionForMain;

	/// <summary>
	/// Pairs each kind string with a display object and the parent Transform that receives the
	/// prop.
	/// </summary>
	[SerializeField] private List<GoodsKind> goodsKind;

	private void Awake()
	{
		instance = this;
	}

	private void EnableObject(string kind)
	{
		// Every entry is hidden before matching ones are shown, so a kind absent from the list
		// leaves nothing visible.
		for (int i = 0; i < goodsKind.Count; ++i)
		{
			goodsKind[i].objKind.SetActive(false);

			if (string.Equals(goodsKind[i].kind, kind))
			{
				goodsKind[i].objKind.SetActive(true);
			}
		}
	}

	Transform GetGoodsKindTrans(string kind)
	{
		Transform trans = null;

		// There is no early exit, so duplicate kinds return the last entry's parent; a kind that
		// is not listed yields null.
		for (int i = 0; i < goodsKind.Count; ++i)
		{
			if (string.Equals(goodsKind[i].kind, kind))
			{
				trans = goodsKind[i].parent;
			}
		}

		return trans;
	}

	public void Init(int key, SportingGoods serverData)
	{
		TrainingGoodsData data = GymTable.Instance.GetTrainingGoodsData(serverData.goods_id, serverData.goods_level);
		Init(key, data, serverData);
	}

	/// <summary>
	/// The supplied durability replaces the server value, so passing 0 shows the broken prop.
	/// </summary>
	public void Init(int key, SportingGoods serverData, int overrideDurability)
	{
		TrainingGoodsData data = GymTable.Instance.GetTrainingGoodsData(serverData.goods_id, serverData.goods_level);
		Init(key, data, serverData, overrideDurability);
	}

	public void InitPlayer(int key)
	{
		GameItemManager.instance.ApplyGlove(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).outfitGear);
		GameItemManager.ApplyCostumes(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).GetCostumeItems());
		GameManager.player.GetComponent<AnimationHelper>().Play("SportsGoodsStay_PC", false);
		EnableObject("Player");
	}

	public void InitPlayer(int key, string anim)
	{
		GameItemManager.instance.ApplyGlove(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).outfitGear);
		GameItemManager.ApplyCostumes(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).GetCostumeItems());
		GameManager.player.GetComponent<AnimationHelper>().Play(anim, false);
		EnableObject("Player");
	}

	public void Init(int key, TrainingGoodsData data, SportingGoods serverData, int? overrideDurability = null)
	{
		// A null override means the server's durability is used.
		var durability = overrideDurability == null ? serverData.durability : overrideDurability.Value;

		var cmp = GameManager.player.GetComponentInChildren<PlayMakerFSM>();

		if (cmp != null)
		{
			cmp.enabled = false;
		}

		GameItemManager.instance.ApplyGlove(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).outfitGear);
		GameItemManager.ApplyCostumes(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).GetCostumeItems());
		// A null result here would fail at trans.childCount, so every goods kind needs an entry in
		// goodsKind.
		Transform trans = GetGoodsKindTrans(data.KindEnum);
		EnableObject(data.KindEnum);

		GameObject goodsProp = null;
		GameManager.player.GetComponent<AnimationHelper>().Stop();
		GameManager.player.GetComponent<AnimationHelper>().Play(data.GoodsPC, false);
		// Unlike the main node, the sound plays on every call.
		AudioController.Play(data.TrainingSFX);

		// The branches reduce to one rule: the broken prefab is loaded when durability is 0,
		// otherwise GoodsProp. For example, durability 0 with a matching child name takes the
		// middle branch. Only child 0 is destroyed, and that happens after the current frame.
		if (trans.childCount > 0)
		{
			if (trans.GetChild(0).name != data.KindEnum)
			{
				Object.DestroyObject(trans.GetChild(0).gameObject);
				goodsProp = durability == 0 ? Instantiate(ResourceManager.LoadPrefab(data.GoodsPropBroken)) : Instantiate(ResourceManager.LoadPrefab(data.GoodsProp));
			}
			else if (trans.GetChild(0).name == data.KindEnum && durability == 0)
			{
				Object.DestroyObject(trans.GetChild(0).gameObject);
				goodsProp = Instantiate(ResourceManager.LoadPrefab(data.GoodsPropBroken));
			}
			else
			{
				Object.DestroyObject(trans.GetChild(0).gameObject);
				goodsProp = Instantiate(ResourceManager.LoadPrefab(data.GoodsProp));
			}
		}
		else
		{
			goodsProp = durability == 0 ? Instantiate(ResourceManager.LoadPrefab(data.GoodsPropBroken)) : Instantiate(ResourceManager.LoadPrefab(data.GoodsProp));
		}

		if(goodsProp != null)
		{
			// The kind name set here is what the child-name comparison sees on later calls.
			goodsProp.name = data.KindEnum;
			goodsProp.transform.SetParent(trans);
			goodsProp.transform.localPosition = Vector3.zero;
			goodsProp.transform.localScale = Vector3.one;
		}

	}

	private void OnEnable()
	{
		// Reparents the player to this node and resets its local position, rotation and scale.
		GameManager.player.transform.SetParent(_playerPositionForMain.transform);
		GameManager.player.transform.localPosition = Vector3.zero;
		GameManager.player.transform.localEulerAngles = Vector3.zero;
		GameManager.player.transform.localScale = Vector3.one;
	}
}
