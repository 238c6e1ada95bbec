/*
 * A reusable modal popup with one to three buttons, driven by the single instance at
 * MainCanvas.screenPopup through the static Show methods. Show sets the title and body, counts the
 * non-null button labels to choose a mode, stores one callback per button and the bell flag, then
 * activates the object so OnEnable can ring the bell. Setting mode activates the matching "gang"
 * button group, and the btn setters then write into that group. A click hides the popup, applies
 * any pending dictionary data through defaultOnComplete, and then runs that button's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenPopup : MonoBehaviour {
  void Awake() {
    // Button N in every group routes to the same handler, so callback N serves every layout that
    // shows that button.
    transform.Find( "PanelArea/gang1/btn1" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedBtn1(); } );
    transform.Find( "PanelArea/gang2/btn1" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedBtn1(); } );
    transform.Find( "PanelArea/gang2/btn2" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedBtn2(); } );
    transform.Find( "PanelArea/gang3/btn1" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedBtn1(); } );
    transform.Find( "PanelArea/gang3/btn2" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedBtn2(); } );
    transform.Find( "PanelArea/gang3/btn3" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedBtn3(); } );
  }
  
  void OnEnable() {
    // Show stores playBell before calling SetActive(true), so the current call's flag is in effect
    // here. If the popup is already active, SetActive(true) does not raise OnEnable, and the bell
    // does not ring.
    if( playBell )
    {
      AudioManager.PlayOneShot( "Audio/bells" );
    }
  }
  
  public delegate void ButtonCallback();
  
  #region Properties
  string title
  {
    set { transform.Find( "PanelArea/TextTitle" ).GetComponent<Text>().text = value; }
  }
  string body
  {
    set { transform.Find( "PanelArea/TextBody" ).GetComponent<Text>().text = value; }
  }
  int mode
  {
    // gang caches the active group for the btn1 to btn3 setters, so mode must be assigned before
    // any of them.
    set { gang = transform.Find( "PanelArea/gang"+value );
      transform.Find( "PanelArea/gang1" ).gameObject.SetActive( value==1 );
      transform.Find( "PanelArea/gang2" ).gameObject.SetActive( value==2 );
      transform.Find( "PanelArea/gang3" ).gameObject.SetActive( value==3 );
      // The dividers appear only in the two- and three-button layouts.
      transform.Find( "PanelArea/Image2ButtonDivider" ).gameObject.SetActive( value==2 );
      transform.Find( "PanelArea/Image3ButtonDivider" ).gameObject.SetActive( value==3 );
    }
  }
  string btn1
  {
    set { gang.Find( "btn1/Text" ).GetComponent<Text>().text = value; }
  }
  string btn2
  {
    set { gang.Find( "btn2/Text" ).GetComponent<Text>().text = value; }
  }
  string btn3
  {
    set { gang.Find( "btn3/Text" ).GetComponent<Text>().text = value; }
  }
  #endregion
  
  #region Event Handlers
  void OnClickedBtn1() {
    AudioManager.PlayOneShot( "Audio/piab_click" );
    gameObject.SetActive( false );
    // Pending reward data is applied and cleared before the button's callback runs, so the
    // callback sees the updated user data.
    defaultOnComplete();
      if( fn1 != null ) { fn1(); }
  }
  void OnClickedBtn2() {
    AudioManager.PlayOneShot( "Audio/piab_click" );
    gameObject.SetActive( false );
    defaultOnComplete();
      if( fn2 != null ) { fn2(); }
  }
  void OnClickedBtn3() {
    AudioManager.PlayOneShot( "Audio/piab_click" );
    gameObject.SetActive( false );
    defaultOnComplete();
      if( fn3 != null ) { fn3(); }
  }
  #endregion

  #region Static Fields
  static public GameObject Show( string _title, string _body, string _btn1="Dismiss", ButtonCallback _fn1=null, string _btn2=null, ButtonCallback _fn2=null, string _btn3=null, ButtonCallback _fn3=null, bool _bell=true ) {
    ScreenPopup cs = MainCanvas.screenPopup.GetComponent<ScreenPopup>();
    cs.title = _title;
    cs.body = _body;
    int mode = 1;
    // The mode is the count of labels given. For example, _btn2 "Yes" with _btn3 null gives mode
    // 2.
    if( _btn2 != null ) { mode += 1; }
    if( _btn3 != null ) { mode += 1; }
    cs.mode = mode;
    cs.btn1 = _btn1;
    // A missing callback is replaced by an empty static method, so fn1 to fn3 are always non-null
    // after Show.
    cs.fn1 = _fn1 != null ? _fn1 : defaultButton1Callback;
    // The btn2 and btn3 labels are written only when supplied, because the active group holds only
    // as many buttons as the mode.
    if( _btn2 != null ) { cs.btn2 = _btn2; }
    cs.fn2 = _fn2 != null ? _fn2 : defaultButton2Callback;
    if( _btn3 != null ) { cs.btn3 = _btn3; }
    cs.fn3 = _fn3 != null ? _fn3 : defaultButton3Callback;
    cs.playBell = _bell;
    cs.gameObject.SetActive( true );
    return cs.gameObject;
  }
  
  /// <summary>
  /// Builds the popup from optional keys, with defaults of empty title and body, "Dismiss", no
  /// extra buttons and bell on. Each value is cast directly, so a value of the wrong type throws.
  /// No callbacks can be supplied, so the empty defaults are used for every button.
  /// </summary>
  static public GameObject Show (Dictionary<string,object> data) {
    string szTitle = string.Empty; if (data.ContainsKey("title")) { szTitle = (string)data["title"]; }
    string szBody = string.Empty; if (data.ContainsKey("body")) { szBody = (string)data["body"]; }
    string szButton1 = "Dismiss"; if (data.ContainsKey("button1")) { szButton1 = (string)data["button1"]; }
    ButtonCallback fn1 = null;
    string szButton2 = null; if (data.ContainsKey("button2")) { szButton2 = (string)data["button2"]; }
    ButtonCallback fn2 = null;
    string szButton3 = null; if (data.ContainsKey("button3")) { szButton3 = (string)data["button3"]; }
    ButtonCallback fn3 = null;
    bool bPlayBell = true; if (data.ContainsKey("bell")) { bPlayBell = (bool)data["bell"]; }
    
    ScreenPopup cs = MainCanvas.screenPopup.GetComponent<ScreenPopup>();
    // msg is stored before delegating and is consumed by defaultOnComplete on the next button
    // click.
    cs.msg = data;

    return Show(szTitle, szBody, szButton1, fn1, szButton2, fn2, szButton3, fn3, bPlayBell);
  }
  #endregion

  #region Static Callbacks
  static void defaultButton1Callback() {
  }
  static void defaultButton2Callback() {
  }
  static void defaultButton3Callback() {
  }
  #endregion

  private bool playBell;
  private Transform gang;
  private ButtonCallback fn1;
  private ButtonCallback fn2;
  private ButtonCallback fn3;
  private Dictionary<string,object> msg;
  /// <summary>
  /// msg is taken and set to null before anything is applied, so one message's rewards apply at
  /// most once. "balance" overwrites money and "coins" is then added to it. For example, balance
  /// 500 with coins 50 leaves money at 550. "exp" overwrites experience, and "url" opens through
  /// Application.OpenURL.
  /// </summary>
  void defaultOnComplete() {
    if (msg == null) { return; }
    Dictionary<string,object> data = msg;
    msg = null;

    if (data.ContainsKey("balance")) { Debug.Log("set balance: " + (int)data["balance"]); }
    if (data.ContainsKey("balance")) { Common.userData.money = (int)data["balance"]; }

    if (data.ContainsKey("coins")) { Debug.Log("reward coins: " + (int)data["coins"]); }
    if (data.ContainsKey("coins")) { Common.userData.money+= (int)data["coins"]; }

    if (data.ContainsKey("exp")) { Debug.Log("set experience: " + (int)data["exp"]); }
    if (data.ContainsKey("exp")) { Common.userData.experience = (int)data["exp"]; }

    if (data.ContainsKey("url")) { Debug.Log("visit url: " + (string)data["url"]); }
    if (data.ContainsKey("url")) { Application.OpenURL((string)data["url"]); }
  }
}
