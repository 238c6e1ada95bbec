/*
 * Shows a horizontally scrolling list with one item per card in CardFactory.cards, cloned once
 * from a template, and fills in each item's preview lazily. Items report visibility through a
 * UIEvent component. A coroutine renders one visible item at a time while scrolling is slow, then
 * removes its UIEvent, which tells EnableCard the item is rendered. Unlock state tints and enables
 * items. Input is blocked while the membership, coin or options screens are open. The scroll
 * position is saved to appData on disable and restored on show. Clicking an item passes its card
 * key to ScreenCard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class ScreenMain : MonoBehaviour {
	private ScrollRect scrollRect { get {
		return transform.Find("ScrollRectCards").GetComponent<ScrollRect>();
	}}
	
	void Awake() {
		Common.userData.addPropertyListener("unlockedCards", OnUnlockedCardsChanged);
		gameObject.AddEventListener("CardDataChanged", OnCardDataChanged);
	}
	
	void Start() {
		MainCanvas.screenMembership.AddEventListener("OnEnable", OnLoseFocus);
		MainCanvas.screenMembership.AddEventListener("OnDisable", OnGainFocus);
		MainCanvas.screenBuyCoins.AddEventListener("OnEnable", OnLoseFocus);
		MainCanvas.screenBuyCoins.AddEventListener("OnDisable", OnGainFocus);
		MainCanvas.screenEarnCoins.AddEventListener("OnEnable", OnLoseFocus);
		MainCanvas.screenEarnCoins.AddEventListener("OnDisable", OnGainFocus);
		MainCanvas.screenOptions.AddEventListener("OnEnable", OnLoseFocus);
		MainCanvas.screenOptions.AddEventListener("OnDisable", OnGainFocus);

		PopulateList();
		OnShow();
	}
	
	void OnEnable() {
		OnShow();
	}

	void OnShow() {
		// Stops any running render coroutine before starting a new one, since OnShow runs from
		// both OnEnable and Start.
		scrollRect.horizontalNormalizedPosition = Common.appData.scrollPosition;
		if(null != renderCards) {
			StopCoroutine(renderCards);
		}
		renderCards = RenderCards();
		StartCoroutine(renderCards);
		EnableCards();
	}

	void OnDisable() {
		Common.appData.scrollPosition = scrollRect.horizontalNormalizedPosition;
	}
	
	void OnLoseFocus(EventListenerArgs e) {
		inputEnabled = false;
	}
	
	void OnGainFocus(EventListenerArgs e) {
		inputEnabled = true;
	}

	/// <summary>
	/// The setter also toggles the CanvasGroup's raycast blocking, so clicks reach the list only
	/// while this is true.
	/// </summary>
	bool _inputEnabled = false;	
	private bool inputEnabled {
		get {
			return _inputEnabled;
		}
		set {
			_inputEnabled = value;
			GetComponent<CanvasGroup>().blocksRaycasts = value;
		}
	}

	/// <summary>
	/// Items whose preview is not yet rendered, mapped to their card key. RenderCard removes
	/// entries, and the render loop ends when the map is empty.
	/// </summary>
	private Dictionary<GameObject,int> listItemMap = new Dictionary<GameObject,int>();
	

	private void PopulateList() {
		Transform content = transform.Find("ScrollRectCards").GetComponent<ScrollRect>().content.transform;
		GameObject template = content.Find("ItemTemplate").gameObject;
		// The template is detached from content so it does not show as an item. Clones are
		// parented to content explicitly, and the template is destroyed after the loop.
		template.transform.SetParent(null);
		template.transform.Find("PreviewArea/PriceTab").gameObject.SetActive(false);
		template.transform.Find("PreviewArea/LevelLock").gameObject.SetActive(false);
		Rect size = template.transform.Find("PreviewArea").GetComponent<RectTransform>().rect;

		// One loading sprite, rescaled to the preview size, is shared by every item until its own
		// preview is drawn.
		Texture2D tx = transform.Find("ImageLoading").GetComponent<Image>().sprite.texture.Clone();
		tx.Rescale((int)size.width, (int)size.height, FilterMode.Trilinear);
		Sprite sprite = Sprite.Create(tx, new Rect(0,0, (int)size.width, (int)size.height), Vector2.zero);
		int i = 0;

		foreach(KeyValuePair<int, Card> pair in CardFactory.cards) {
			GameObject item = GameObject.Instantiate(template, content);
			item.GetComponent<Image>().sprite = sprite;
			item.transform.Find("LoadingText").gameObject.SetActive(true);
			item.name = "ItemCard"+pair.Key.ToString("00");
			item.GetComponent<Button>().onClick.AddListener(()=>{
				OnClickedCard(pair.Key);
			});

			item.GetComponent<Button>().interactable = false;
			item.AddComponent<UIEvent>();

			item.AddEventListener("OnBecameVisible", onBecameVisible);
			item.AddEventListener("OnBecameInvisible", onBecameInvisible);
			listItemMap[item] = pair.Key;

			i++;
		}
		
		float content_aspect = content.GetComponent<AspectRatioFitter>().aspectRatio;
		// Widens the content by the item count. For example, a 0.5 ratio with 12 cards becomes 6.
		content.GetComponent<AspectRatioFitter>().aspectRatio = content_aspect * i;
		Destroy(template);

	}

	HashSet<object> drawList = new HashSet<object>();
	private void onBecameVisible(EventListenerArgs e=null) {
		drawList.Add(e.target);
	}

	private void onBecameInvisible(EventListenerArgs e=null) {
		drawList.Remove(e.target);
	}

	IEnumerator renderCards;

	IEnumerator RenderCards() {
		yield return new WaitForSeconds(0.5f);
		while(listItemMap.Count != 0) {
			// Renders at most one visible item per 0.4-second tick, and skips any tick in which
			// the list scrolls faster than 512.
			if(scrollRect.velocity.magnitude < 512) {
				foreach(var e in drawList) {
					RenderCard(e as GameObject);
					break;
				}
			}
			yield return new WaitForSeconds(0.4f);
		}
	}

	private void OnCardDataChanged(EventListenerArgs e) {
		Transform content = transform.Find("ScrollRectCards").GetComponent<ScrollRect>().content.transform;
		foreach(var kvp in CardFactory.cards) {
			int key = kvp.Key;
			Transform item = content.Find("ItemCard"+key.ToString("00"));
			if(null != item) {
				// Finds items by the two-digit name given in PopulateList and updates only price
				// and level, leaving the preview as it is.
				item.Find("PreviewArea/PriceTab").GetComponent<PriceTab>().price = CardFactory.getCard(key).cost;
				item.Find("PreviewArea/LevelLock").GetComponent<LevelLock>().level = CardFactory.getCard(key).level;
			}
		}
	}

	private void RenderCard(GameObject item) {
		if(null == item) return;
		Transform t = item.transform;
		int card = listItemMap[item];
		if(!CardFactory.hasCard(card)) return;
		
		Rect size = t.Find("PreviewArea").GetComponent<RectTransform>().rect;
		Rect rect = new Rect(0, 0, (int)size.width, (int)size.height);

		t.Find("PreviewArea/PriceTab").GetComponent<PriceTab>().price = CardFactory.getCard(card).cost;
		t.Find("PreviewArea/LevelLock").GetComponent<LevelLock>().level = CardFactory.getCard(card).level;

		t.GetComponent<Image>().sprite = Sprite.Create(CardFactory.RenderPreview(card, rect), rect, new Vector2(0.5f, 0.5f));
		GameObject.Destroy(t.Find("LoadingText").gameObject);

		// The UIEvent is removed immediately so the EnableCard call that follows treats this item
		// as rendered; EnableCard skips items that still have one.
		GameObject.DestroyImmediate(t.GetComponent<UIEvent>());
		EnableCard(card);

		listItemMap.Remove(item);
		Resources.UnloadUnusedAssets();
	}

	void EnableCards() {
		foreach(var kvp in CardFactory.cards) {
			EnableCard(kvp.Key);
		}
	}

	void EnableCard(int card) {
		Transform content = transform.Find("ScrollRectCards").GetComponent<ScrollRect>().content.transform;
		Transform item = content.Find("ItemCard"+card.ToString("00"));
		if(null != item) {
			// Items still waiting for a preview keep their loading look and stay non-clickable.
			if(null != item.GetComponent<UIEvent>()) return;
			
			bool unlocked = Common.userData.isCardUnlocked(card);
			item.Find("PreviewArea/PriceTab/ImagePrice").GetComponent<Image>().color = unlocked ?
				Color.white : new Color(0.4f, 0.4f, 0.4f);
			item.GetComponent<Image>().color = unlocked ? Color.white : new Color(0.4f, 0.4f, 0.4f);

			item.Find("PreviewArea/LevelLock").gameObject.SetActive(!unlocked);
			item.Find("PreviewArea/PriceTab").gameObject.SetActive(true);
			item.GetComponent<Button>().enabled = true;
			item.GetComponent<Button>().interactable = unlocked;
		}
	}

	private void OnClickedCard(int card) {
		AudioManager.PlayOneShot("Audio/piab_click");
		gameObject.SetActive(false);
		MainCanvas.screenCard.SetActive(true);
		MainCanvas.screenCard.GetComponent<ScreenCard>().CardIndex = card;
	}

	public int CardIndex { set {
		int i = 0;
		foreach(KeyValuePair<int, Card> pair in CardFactory.cards) {
			if(value == pair.Key) {
				if(i < CardFactory.cards.Count) {
					// The scroll position is the card's order in the dictionary divided by the
					// last index. For example, the third of five cards gives 2/4 = 0.5.
					Common.appData.scrollPosition = (float)i/(CardFactory.cards.Count-1);
					scrollRect.horizontalNormalizedPosition = Common.appData.scrollPosition;
				}
				break;
			}
			i++;
		}

		MainCanvas.screenCard.GetComponent<ScreenCard>().CardIndex = value;
	}}
	private void OnUnlockedCardsChanged(object sender, PropertyListenerArgs e) {
		EnableCards();
	}
}
