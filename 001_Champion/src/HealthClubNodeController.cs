/*
 * Stages a gym scene on the main screen: it dresses the shared player from the training-character
 * table and shows one piece of equipment beside it. The SportingGoods overloads of Init look up
 * the goods table entry and pass it on to the full Init. The full Init equips the player and plays
 * the goods animation. It then shows only the goodsKind entry whose kind matches, and puts a
 * normal or broken prop under that entry's parent. InitPlayer dresses the player the same way but
 * shows the "Player" entry instead. OnEnable moves GameManager.player under this node, so the node
 * enabled most recently holds the player.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Gym;
using Evdebex.Xml;

public class HealthClubNodeController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no check, so a second instance replaces the first.
	/// </summary>
	public static HealthClubNodeController instance;

	[SerializeField] private GameObject _playerPositionForMain;

	/// <summary>
	/// Each entry pairs a kind string with an object to show and the parent Transform that holds
	/// that kind's prop.
	/// </summary>
	[SerializeField] private List<GoodsKind> goodsKind;

	private void Awake()
	{
		instance = this;
	}

	private void EnableObject(string kind)
	{
		// Every entry is switched off first, so only entries whose kind matches end up active; an
		// unknown kind leaves all of them hidden.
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

		// The loop does not stop at a match, so with duplicate kinds the last entry's parent is
		// returned; no match returns null.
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
	/// Uses the given durability instead of the server value; for example, 0 forces the broken prop
	/// even for an intact item.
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

	public void Init(int key, TrainingGoodsData data, SportingGoods serverData, int? overrideDurability = null, bool isPlaySound = false)
	{
		// A null override falls back to the server durability.
		var durability = overrideDurability == null ? serverData.durability : overrideDurability.Value;

		var cmp = GameManager.player.GetComponentInChildren<PlayMakerFSM>();

		if (cmp != null)
		{
			cmp.enabled = false;
		}

		GameItemManager.instance.ApplyGlove(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).outfitGear);
		GameItemManager.ApplyCostumes(GameManager.player, GymTable.Instance.GetTrainingCharacterData(key).GetCostumeItems());
		// data.KindEnum needs a matching goodsKind entry, because trans.childCount is read below.
		Transform trans = GetGoodsKindTrans(data.KindEnum);
		EnableObject(data.KindEnum);

		GameObject goodsProp = null;
		GameManager.player.GetComponent<AnimationHelper>().Stop();
		GameManager.player.GetComponent<AnimationHelper>().Play(data.GoodsPC, false);

		// Off by default, so the two SportingGoods overloads play no sound.
		if (isPlaySound)
		{
			AudioController.Play(data.TrainingSFX);
		}

		// Every branch removes child 0 and loads the broken prefab exactly when durability is 0.
		// For example, a child named after the same kind with durability 3 reaches the last branch
		// and reloads GoodsProp. Unity destroys the old child at the end of the frame, not at
		// once.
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
			// Naming the prop after its kind gives the child-name check above its match on the
			// next call; the rotation is left as the prefab set it.
			goodsProp.name = data.KindEnum;
			goodsProp.transform.SetParent(trans);
			goodsProp.transform.localPosition = Vector3.zero;
			goodsProp.transform.localScale = Vector3.one;
		}

	}

	private void OnEnable()
	{
		// Moves the shared player under this node with zero local position and rotation and unit
		// scale.
		GameManager.player.transform.SetParent(_playerPositionForMain.transform);
		GameManager.player.transform.localPosition = Vector3.zero;
		GameManager.player.transform.localEulerAngles = Vector3.zero;
		GameManager.player.transform.localScale = Vector3.one;
	}
}
