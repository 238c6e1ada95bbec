using UnityEngine;
using UnityEngine.UI;

public class ScreenBuyCoins : MonoBehaviour
{
	private void Awake()
	{
		// Buttons 1 to 6 map to product ids buy1 to buy6.
		transform.Find("ButtonBuy1").GetComponent<Button>().onClick.AddListener(()=>OnClickedBuy(1));
		transform.Find("ButtonBuy2").GetComponent<Button>().onClick.AddListener(()=>OnClickedBuy(2));
		transform.Find("ButtonBuy3").GetComponent<Button>().onClick.AddListener(()=>OnClickedBuy(3));
		transform.Find("ButtonBuy4").GetComponent<Button>().onClick.AddListener(()=>OnClickedBuy(4));
		transform.Find("ButtonBuy5").GetComponent<Button>().onClick.AddListener(()=>OnClickedBuy(5));
		transform.Find("ButtonBuy6").GetComponent<Button>().onClick.AddListener(()=>OnClickedBuy(6));
	}

	private void Start()
	{
		// Registered in Start because MainCanvas.instance is only assigned in MainCanvas.Awake.
		MainCanvas.instance.AddEventListener("OnResetUI", OnResetUI);
	}
	
	private void OnEnable()
	{
		// if products already loaded, just fill in price
		UpdateButtons();
		// UpdateButtons runs first so cached prices appear at once. When products are already
		// loaded, the screen is neither locked nor reloaded.
		if (Shop.ProductsLoaded()) return;

		// wait until price data is filled in
		if (MainCanvas.screenLock != null) MainCanvas.screenLock.SetActive(true);

		// loading animation
		for (int i = 1; i <= 6; i++)
		{
			transform.Find("ButtonBuy" + i + "/TextCoins").GetComponent<Text>().text = "loading..";
			transform.Find("ButtonBuy" + i + "/TextLabel").GetComponent<Text>().text = "";
			transform.Find("ButtonBuy" + i + "/TextPrice").GetComponent<Text>().text = "-/-";
		}

		// products not loaded yet, load them
		Shop.LoadProducts(ProductsLoadedCallback);
	}

	/// <summary>
	/// Runs whether or not loading succeeded. UpdateButtons marks any product still missing as
	/// unavailable.
	/// </summary>
	private void ProductsLoadedCallback(bool bSuccess)
	{
		// fill data in
		UpdateButtons();

		// done, enable manipulation
		MainCanvas.screenLock.SetActive(false);
	}

	private void UpdateButtons()
	{
		// update iteratively
		for (int i = 1; i <= 6; i++)
		{	// get ids to display
			string productId = "buy" + i;
			Shop.CoinData product = Shop.GetCoinData(productId);

			// so long as shop has that product, enable button
			transform.Find("ButtonBuy" + i).GetComponent<Button>().interactable = (null != product);

			// if product wasn't null, fill in values
			if (product != null)
			{
				transform.Find("ButtonBuy" + i + "/TextCoins").GetComponent<Text>().text = UString.format_number(product.coins);
				transform.Find("ButtonBuy" + i + "/TextLabel").GetComponent<Text>().text = "COINS";
				transform.Find("ButtonBuy" + i + "/TextPrice").GetComponent<Text>().text = product.localizedPriceString;
			}
			else
			{	// set to fail state
				// TextLabel is left untouched here, so it keeps its previous text.
				transform.Find("ButtonBuy" + i + "/TextCoins").GetComponent<Text>().text = "Not Available";
				transform.Find("ButtonBuy" + i + "/TextPrice").GetComponent<Text>().text = "Try Later";
			}
		}
	}

	/// <summary>
	/// Returns early for an unknown product, before the screen is locked.
	/// </summary>
	private void OnClickedBuy(int index)
	{
		Debug.Log("Clicked buy" + index);
		AudioManager.PlayOneShot("Audio/piab_click", false);

		// get param
		string productId = "buy" + index;

		// so long as shop has data
		if (false == Shop.HasProduct(productId)) return;

		// lock screen
		MainCanvas.screenLock.SetActive(true);

		// buy product
		Shop.BuyProduct(productId, ProductPurchasedCallback);
	}

	/// <summary>
	/// Unlocking before the success check means a failed purchase never leaves the screen locked.
	/// </summary>
	private void ProductPurchasedCallback(bool bSuccess, string id)
	{
		// unlock screen
		MainCanvas.screenLock.SetActive(false);

		// bail if failed
		if (bSuccess == false) return;

		// get data of purchased item, bail if it failed
		Shop.CoinData data = Shop.GetCoinData(id);
		// A successful purchase with no coin data credits nothing and saves nothing.
		if (data == null) return;

		// give player money
		Common.userData.money += data.coins;
		// The same coin amount is added to both money and coins. Account accumulates the price
		// paid.
		Common.userData.coins += data.coins;
		Common.userData.account += data.price;

		// save data
		Common.userData.saveBuyItem(id);
		Common.userData.purchases++;
	}

	private void OnResetUI(EventListenerArgs e)
	{
		// Closes this screen whenever OnResetUI is dispatched.
		gameObject.SetActive(false);
	}
}
