/*
 * Sells four membership tiers, buyM1 to buyM4, through Shop and applies each purchase to userData.
 * On enable the buttons are filled from Shop data; if products are not loaded yet, the screen lock
 * is shown while they load. A successful purchase can raise the coin multiplier, unlock cards,
 * raise the membership level, and update the account and purchase counters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class ScreenMembership : MonoBehaviour {

	private const int MEMBERSHIP_AMOUNT = 5;

	void Awake() {
		transform.Find("ButtonBuyM1").GetComponent<Button>().onClick.AddListener(()=>{OnClickedBuy(1);});
		transform.Find("ButtonBuyM2").GetComponent<Button>().onClick.AddListener(()=>{OnClickedBuy(2);});
		transform.Find("ButtonBuyM3").GetComponent<Button>().onClick.AddListener(()=>{OnClickedBuy(3);});
		transform.Find("ButtonBuyM4").GetComponent<Button>().onClick.AddListener(()=>{OnClickedBuy(4);});
	}
	
	void Start() {
		MainCanvas.instance.AddEventListener("OnResetUI", OnResetUI);
	}

	void OnEnable() {
		UpdateButtons();

		if(Shop.ProductsLoaded()) {
			return;
		}

		if(null != MainCanvas.screenLock) MainCanvas.screenLock.SetActive(true);
		
		// Runs from 1 to MEMBERSHIP_AMOUNT - 1, so tiers 1 to 4 match the four buttons.
		for(int i = 1; i < MEMBERSHIP_AMOUNT; i++) {
			transform.Find("ButtonBuyM"+i+"/TextDescription").GetComponent<Text>().text = "loading..";
			transform.Find("ButtonBuyM"+i+"/TextPrice").GetComponent<Text>().text = "-/-";
		}
		
		Shop.LoadProducts(ProductsLoadedCallback);
	}
	
	void ProductsLoadedCallback(bool bSuccess) {
		UpdateButtons();
		// The lock is hidden whether or not loading succeeded; UpdateButtons then marks missing
		// products as unavailable.
		MainCanvas.screenLock.SetActive(false);
	}
	
	void UpdateButtons() {
		for(int i = 1; i < MEMBERSHIP_AMOUNT; i++) {
			string product_name = "buyM"+i;
			Shop.MembershipData membershipData = Shop.GetMembershipData(product_name);
			// A tier is buyable only when its data exists and it is above the current level, so
			// owned and lower tiers stay disabled.
			transform.Find("ButtonBuyM"+i).GetComponent<Button>().interactable = (membershipData != null && i > Common.userData.membershipLevel);
			if(membershipData != null) {

				string description = string.Empty;
				if(membershipData.description != null) {
					description = membershipData.description;
				} else {
					// Builds a description when none is given, joining the parts with newlines.
					// For example, multiplier 2 with 3 cards gives x2 FREE COINS, then UNLOCK 3
					// CARDS.
					if(membershipData.multiplier > 0) {
						description = "x" + membershipData.multiplier + " FREE COINS";
					}
					if(membershipData.cards > 0) {
						description += (description.Length > 0 ? "\n" : string.Empty)
						+ "UNLOCK " + (membershipData.cards == CardFactory.cards.Count ? "ALL" : "" + membershipData.cards)+" CARDS";
					}
					if(membershipData.message != null) {
						description += (description.Length > 0 ? "\n" : string.Empty) + membershipData.message;
					}
				}
				transform.Find("ButtonBuyM"+i+"/TextDescription").GetComponent<Text>().text = description;
				transform.Find("ButtonBuyM"+i+"/TextPrice").GetComponent<Text>().text = membershipData.localizedPriceString;
			} else {
				transform.Find("ButtonBuyM"+i+"/TextDescription").GetComponent<Text>().text = "Not Available";
				transform.Find("ButtonBuyM"+i+"/TextPrice").GetComponent<Text>().text = "Try Later";
			}
		}
	}
	
	void OnClickedBuy(int index) {
		Debug.Log("Clicked buyM"+index+"");
		AudioManager.PlayOneShot("Audio/piab_click");	
		string product_name = "buyM"+index;
		if(!Shop.HasProduct(product_name)) {
			return;
		}
		MainCanvas.screenLock.SetActive(true);
		Shop.BuyProduct(product_name, ProductPurchasedCallback);
	}

	void ProductPurchasedCallback(bool bSuccess, string id) {
		MainCanvas.screenLock.SetActive(false);
		if(!bSuccess) return;

		Shop.MembershipData membershipData = Shop.GetMembershipData(id);
		if(null == membershipData) return;

		int level = 0;
		switch(id) {
			case "buyM1": level = 1; break;
			case "buyM2": level = 2; break;
			case "buyM3": level = 3; break;
			case "buyM4": level = 4; break;
		}

		// Only raises the multiplier, so buying a lower tier never lowers it.
		if(Common.userData.collectMultiple < membershipData.multiplier) {
			Common.userData.collectMultiple = membershipData.multiplier;
		}

		if(membershipData.cards > 0) {
			int j = membershipData.cards;
			Debug.Log("unlock "+j);

			// Unlocks up to `cards` still-locked cards in dictionary order, skipping ones already
			// unlocked. If fewer than that are locked, all of them end up unlocked.
			foreach(KeyValuePair<int, Card> pair in CardFactory.cards) {
				if(Common.userData.isCardUnlocked(pair.Key)) continue;
				Common.userData.unlockCard(pair.Key);
				if(--j == 0) {
					break;
				}
			}
		}

		if(level > 0 && level < MEMBERSHIP_AMOUNT) {
			Common.userData.membershipLevel = level;
		}

		// Sets the clock to collect_time plus 10 seconds before the current UTC time.
		Common.userData.clock = -10 + Utils.TimeUTC - Common.appConfig.collect_time;
		Common.userData.account += membershipData.price;
		Common.userData.saveBuyItem(id);
		Common.userData.purchases++;

		UpdateButtons();
	}

	void OnResetUI(EventListenerArgs e) {
		gameObject.SetActive(false);
	}
}
