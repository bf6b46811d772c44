/*
 * Shows the box object for the clan's current donation level and hides all the others; donation
 * levels 0 and 1 both show the first box.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Box;
using Evdebex.Rewards;
using Evdebex.Clan;

public class RightBunny : MonoBehaviour
{
	public GameObject[] _box;

    public void ChangeBox()
    {
		int donateLv = ClanRewardTable.Instance.GetDonationLevel(MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint);		
		for (int i = 0; i < _box.Length; i++)
		{ 
			_box[i].SetActive(false);
			
		}

		if (donateLv == 0)
		{
			_box[0].SetActive(true);
		}
		else
		{
			// Level N maps to index N-1, so level 3 shows _box[2].
			int box = donateLv - 1;
			_box[box].SetActive(true);
		}		
    }
}
