/*
 * A popup shown after a level-up. It displays the new level and an instant bonus, pulses the
 * share-bonus text, and offers skip or share. Both buttons hide the popup and dispatch "OnClose".
 * Sharing queues a post through Community and credits _share_bonus only when the callback reports
 * success.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenPopupLevel : MonoBehaviour {
  void Awake() {
    gameObject.AddComponent<EventFlush>();
    transform.Find( "ImageBackground" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedSkip(); } );
    transform.Find( "PanelArea/ButtonShare" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedShare(); } );
  }
  
  void Update() {
    // The same pulse as the card popup: brightness and alpha swing between 0.4 and 1.0.
    float fCrossFade = (Mathf.Sin( Time.time*3 )*0.3f) + 0.7f;
    transform.Find( "PanelArea/TextShareBonus" ).GetComponent<Text>().color = new Color(fCrossFade, fCrossFade, fCrossFade, fCrossFade);
  }
  
  #region Public Properties
  public int new_level
  {
    set { transform.Find( "PanelArea/TextLevel" ).GetComponent<Text>().text = value.ToString(); }
  }

  public int instant_bonus
  {
    // Assigning this property credits money at once. Each assignment adds again, so setting 200
    // twice adds 400. Zero adds nothing but is still displayed.
    set { if( value!=0 ) { Common.userData.money += value; }
      transform.Find( "PanelArea/TextInstantBonus" ).GetComponent<Text>().text = UString.formatMoney(value);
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
  void OnClickedSkip() {
    gameObject.SetActive ( false );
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
    string cap = "I just went up a level in " + Common.appName + "!";
    Community.QueueShare(cap, (string)Common.appConfig.getFacebookInfoProperty("ShareImageLevelUp"), Common.appConfig.getRandomCoinBonus(500,0), onShareText);
    Tracking.track("VIRAL", "share level up clicked");
    gameObject.DispatchEvent( "OnClose" );
  }
  void onShareText(bool bSuccess) {
    MainCanvas.screenInterface.GetComponent<ScreenInterface>().flashMoney = false;
    Debug.Log("ShareText success="+bSuccess);
    // if succesful then apply the money bonus
    if (bSuccess) {
      // A failed or cancelled share credits nothing.
      Common.userData.money += _share_bonus;
    }
  }
  #endregion
}
