/*
 * Fills each shop slot from the Good entry at the same index, wiring its buy button to send that
 * pid to the menu, and shows goods flagged bought in PlayerPrefs as sold out.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RollerRally
{
	public class Store : MonoBehaviour
	{
		[SerializeField] private List<StoreGood> allGoods;
		[SerializeField] private List<Good> allGoodData;
		[SerializeField] private GameObject menu;
		[SerializeField] private Texture sellout;
		[SerializeField] private TextMesh btnLabel;
		
		public void Init()
		{
			btnLabel.text = TextManager.Get("character");
			for (int i = 0; i < allGoods.Count; i ++)
			{
				// Copied to a local so each closure keeps its own pid rather than the loop index.
				string pidd = allGoodData[i].pid;
				allGoods[i].Init(() => { OnBuyBtn(pidd); }, () => { }, TextManager.Get(allGoodData[i].uiName), TextManager.Get(allGoodData[i].desc));
				allGoods[i].InitStoreGood(allGoodData[i].image, "￥" + allGoodData[i].price.ToString());
				Debug.Log("Good" + pidd + "HasBeenBought: " + PlayerPrefs.GetInt("Good" + pidd + "HasBeenBought", 0));
				// A stored 1 means bought; a missing key reads as 0.
				if (PlayerPrefs.GetInt("Good" + pidd + "HasBeenBought", 0) == 1)
				{
					allGoods[i].confirmBtn.collider.enabled = false;
					allGoods[i].InitStoreGood(sellout, TextManager.Get("sellout"));
				}
			}
		}
		
		public void RestoreBtnLabel()
		{
			btnLabel.text = TextManager.Get("shopTitle");
		}
		
		void OnBuyBtn(string pid)
		{
			Debug.Log(pid);
			menu.SendMessage("purchase", pid);
		}
	}
}
