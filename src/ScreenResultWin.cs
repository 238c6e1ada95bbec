/*
 * A result panel for a round's winnings. Setting winnings shows the amount, plays a win or lose
 * sound and activates the panel. The fade-in keeps the Collect button hidden until the panel is
 * opaque plus 0.4 seconds. Gamble hands the winnings to ScreenGamble. Collect credits them along
 * with the related stats. Either choice closes the panel, and it also closes when the card screen
 * is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ScreenResultWin : MonoBehaviour {
  int _winnings;
  
  public int winnings {
    get { return _winnings; }
    set {
      _winnings = value;
      transform.Find( "PanelArea/TextAmount" ).GetComponent<Text>().text = UString.formatMoney(value);
      // Any value of zero or less plays one of the two lose sounds.
      AudioManager.PlaySound( value > 0 ? "Audio/win_0" : "Audio/lose_" + (UnityEngine.Random.value<0.5f ? 0 : 1) );
      gameObject.SetActive( true );
    }
  }
  
  void Awake() {
    transform.Find( "PanelArea/ButtonGamble" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedGamble(); } );
    transform.Find( "ButtonCollect" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedCollect(); } );
  }
  
  void Start() {
    MainCanvas.screenCard.AddEventListener( "OnDisable", close );
  }
  
  void OnEnable() {
    StartCoroutine("FadeIn");
  }

  void OnDisable() {
    StopAllCoroutines();
  }
  
  System.Collections.IEnumerator FadeIn() {
    transform.Find( "ButtonCollect" ).gameObject.SetActive(false);
    CanvasGroup canvas = transform.Find( "PanelArea" ).GetComponent<CanvasGroup>();
    canvas.alpha = 0.0f;
    while( canvas.alpha < 1 ) {
      canvas.alpha = Mathf.Clamp( canvas.alpha + ( Time.deltaTime*4), 0, 1 );
      yield return null;
    }
    yield return new WaitForSeconds( 0.4f );
    transform.Find( "ButtonCollect" ).gameObject.SetActive(true);
  }
  
  void OnClickedGamble() {
    AudioManager.PlayOneShot("Audio/piab_click");
    // The winnings are passed to ScreenGamble without being credited to money.
    MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings = winnings;
    close();
  }
  void OnClickedCollect() {
    AudioManager.PlayOneShot("Audio/piab_click");
    Common.userData.money += winnings;
    if (Common.userData.largestWin < winnings) Common.userData.largestWin = winnings;
    // Experience grows by the profit over the card cost. For example, winnings 300 with cost 100
    // add 200, while winnings 50 add 0 because of Max.
    Common.userData.experience += Mathf.Max( 0, winnings - CardFactory.cost );
    Common.userData.AwardWinBonus( winnings );
    close();
  }
  /// <summary>
  /// The optional argument lets this method serve both as an event listener and as a direct call.
  /// </summary>
  void close( EventListenerArgs e=null ) {
    gameObject.SetActive( false );
  }
}
