/*
 * A popup for a big win. It shows a label and an amount, pulses the share-bonus text, and offers
 * skip or share. The body and amount are stored so the share caption can repeat them. Both buttons
 * hide the popup and dispatch "OnClose". A successful share credits _share_bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenPopupWin : MonoBehaviour {
  void Awake() {
    gameObject.AddComponent<EventFlush>();
    transform.Find( "ImageBackground" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedSkip(); } );
    transform.Find( "PanelArea/ButtonShare" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedShare(); } );
  }
  
  void Update() {
    float fCrossFade = (Mathf.Sin( Time.time*3 )*0.3f) + 0.7f;
    transform.Find( "PanelArea/TextShareBonus" ).GetComponent<Text>().color = new Color(fCrossFade, fCrossFade, fCrossFade, fCrossFade);
  }
  
  #region Public Properties
  string _body;
  public string body
  {
    set { _body = value;
      transform.Find( "PanelArea/TextBody" ).GetComponent<Text>().text = value;
    }
  }
  
  int _amount;
  public int amount
  {
    set { _amount = value;
      transform.Find( "PanelArea/TextAmount" ).GetComponent<Text>().text = UString.formatMoney(value);
    }
  }
  
  int _share_bonus;
  public int share_bonus
  {
    set { _share_bonus = value;
      transform.Find( "PanelArea/TextShareBonus" ).GetComponent<Text>().text = value > 0 ? "BONUS: " + UString.formatMoney(value) : "TELL YOUR FRIENDS";
    }
  }
  #endregion

  #region Event Handlers
  /// <summary>
  /// Unlike share, skip plays no click sound.
  /// </summary>
  void OnClickedSkip() {
    gameObject.SetActive ( false );
    gameObject.DispatchEvent( "OnClose" );
  }
  void OnClickedShare() {
    gameObject.SetActive ( false );
    AudioManager.PlayOneShot("Audio/piab_click");
    // toggle flashing status on money in the top right
    if( _share_bonus != 0 ) {
      MainCanvas.screenInterface.GetComponent<ScreenInterface>().flashMoney = true;
    }
    string cap = "I had a " + _body + " of " + UString.formatMoney(_amount) + " in " + Common.appName + "!";
    Community.QueueShare(cap, (string)Common.appConfig.getFacebookInfoProperty("ShareImageBigWin"), Common.appConfig.getRandomCoinBonus(400,0), onShareText);
    Tracking.track("VIRAL", "share big win clicked");
    gameObject.DispatchEvent( "OnClose" );
  }
  void onShareText(bool bSuccess) {
    MainCanvas.screenInterface.GetComponent<ScreenInterface>().flashMoney = false;
    Debug.Log("ShareText success="+bSuccess);
    // if succesful then apply the money bonus
    if (bSuccess) {
      // The credit is made only when the share callback reports success.
      Common.userData.money += _share_bonus;
    }
  }
  #endregion
}
