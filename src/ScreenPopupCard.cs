/*
 * A popup shown for a newly unlocked card. It displays the card's rendered preview and price,
 * pulses the share-bonus text, and offers close or share. Either button hides the popup and
 * dispatches "OnClose". OnDisable then passes the card index to ScreenMain. Sharing queues a post
 * through Community, and the share bonus is credited only if the callback reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenPopupCard : MonoBehaviour {
  void Awake() {
    gameObject.AddComponent<EventFlush>();
    transform.Find( "ImageBackground" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedOK(); } );
    transform.Find( "PanelArea/ButtonShare" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedShare(); } );
  }
  
  void Update() {
    // sin ranges from -1 to 1, so the value swings between 0.4 and 1.0 about every 2.1 seconds. It
    // is applied to all four channels, so the text both dims and fades.
    float fCrossFade = (Mathf.Sin( Time.time*3 )*0.3f) + 0.7f;
    transform.Find( "PanelArea/TextShareBonus" ).GetComponent<Text>().color = new Color(fCrossFade, fCrossFade, fCrossFade, fCrossFade);
  }
  
  int _card_index;
  int _share_bonus;
  #region Public Properties
  public int card_index
  {
    set { _card_index = value;
      // The preview is rendered at the size of the preview image's own rect.
      transform.Find( "PanelArea/ImagePreview" ).GetComponent<RawImage>().texture = CardFactory.RenderPreview(value, transform.Find( "PanelArea/ImagePreview" ).GetComponent<RectTransform>().rect);
      transform.Find( "PanelArea/ImagePreview/PriceTab" ).GetComponent<PriceTab>().price = CardFactory.getCard(value).cost;
    }
  }
  
  public int share_bonus
  {
    set { _share_bonus = value;
      // A bonus of zero or less shows an invitation instead of an amount.
      transform.Find( "PanelArea/TextShareBonus" ).GetComponent<Text>().text = value > 0 ? "BONUS: " + UString.formatMoney(value) : "TELL YOUR FRIENDS";
    }
  }
  #endregion
  
  #region Event Handlers
  void OnDisable() {
    // This runs whenever the popup is hidden by either button, so the main screen then shows the
    // card last displayed here.
    MainCanvas.screenMain.GetComponent<ScreenMain>().CardIndex = _card_index;
  }
  void OnClickedOK() {
    gameObject.SetActive( false );
    AudioManager.PlayOneShot("Audio/piab_click");
    gameObject.DispatchEvent( "OnClose" );
  }
  void OnClickedShare() {
    gameObject.SetActive ( false );
    AudioManager.PlayOneShot("Audio/piab_click");
    // toggle flashing status on money in the top right
    if( _share_bonus != 0 ) {
      MainCanvas.screenInterface.GetComponent<ScreenInterface>().flashMoney = true;
    }
    string cap = "I just unlocked a new card in " + Common.appName + "!";
    Community.QueueShare(cap, (string)Common.appConfig.getFacebookInfoProperty("ShareImageNewCard"), Common.appConfig.getRandomCoinBonus(1000,100), onShareText);
    Tracking.track("VIRAL", "share new card clicked");
    gameObject.DispatchEvent( "OnClose" );
  }
  void onShareText(bool bSuccess) {
    MainCanvas.screenInterface.GetComponent<ScreenInterface>().flashMoney = false;
    Debug.Log("ShareText success="+bSuccess);
    // if succesful then apply the money bonus
    if (bSuccess) {
      // The credit uses whatever _share_bonus holds when the callback arrives.
      Common.userData.money += _share_bonus;
    }
  }
  #endregion
}
