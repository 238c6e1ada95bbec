/*
 * A three-reel slot mini-game that multiplies the winnings held by ScreenGamble. When enabled, the
 * Gamble button is usable only if those winnings are non-zero. A click disables the button,
 * dispatches "play" and runs Spin. Spin draws the multiplier first, then lays out symbols so the
 * middle row matches only for a prize. It animates blurred reels that stop in turn, then
 * multiplies the winnings by the multiplier. The game hides when the gamble or card screen is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ScreenSlotMachine : MonoBehaviour {
  /// <summary>
  /// These are weights indexed by multiplier. Index 0 has weight 0, so the weighted draw in
  /// getMultiplier picks 0 only by falling through. The weights sum to about 0.6875.
  /// </summary>
  static float[] PRIZE_PROBABILITY = new float[]{ 0, 0.33333333f, 0.16666667f, 0.083333336f, 0.0625f, 0.041666668f };
  static float PRIZE_PROBABILITY_TOTAL = SUM(PRIZE_PROBABILITY);
  
  float[] fOffset = new float[3];
  Sprite[] symbols;

  void Awake() {    
    symbols = Resources.LoadAll<Sprite>("Textures/slot/slots_symbols");
    transform.Find( "ButtonGamble" ).GetComponent<Button>().onClick.AddListener( () => { OnClickedGamble(); } );
    gameObject.AddEventListener( "OnEnable", onActivate );
  }
  
  void Start() {
    MainCanvas.screenGamble.AddEventListener( "OnDisable", onDeactivate );
    MainCanvas.screenCard.AddEventListener( "OnDisable", onDeactivate );
    for( int position = 1; position <= 3; position++ ) {
      // Random.Range with ints excludes the upper bound, so symbols run from 1 to Length-1 and
      // sprite 0 is never drawn.
      int nLastSymbol = UnityEngine.Random.Range( 1, symbols.Length );
      for( int reel = 1; reel <= 3; reel++ ) {
        setReelPositionSymbol( reel, position, ( position != 2 ) ? UnityEngine.Random.Range( 1, symbols.Length ) : nLastSymbol );
        // The middle-row symbol advances by a random step, wrapped into the range 1 to Length-1.
        // After reel 1 the step can be a full cycle, so reel 2 may repeat reel 1. For reel 3 the
        // step is always partial, so reel 3 always differs from reel 2. For example, with Length
        // 6, n=5 and a step of 1 give (5+1-1)%5+1 = 1. As a result, a non-prize row never shows
        // three of a kind.
        nLastSymbol = ( nLastSymbol + UnityEngine.Random.Range( 1, symbols.Length - Mathf.Clamp(reel-1,0,1) ) - 1 ) % (symbols.Length-1) + 1;
      }
    }
    for( int ix=0; ix<3; ix++ ) {
      transform.Find( "Reel"+(ix+1)+"/ImageBlurred" ).gameObject.SetActive(false);
    }
  }
  
  void onActivate (EventListenerArgs e=null) {
    if (null != MainCanvas.screenGamble) {
      transform.Find("ButtonGamble").GetComponent<Button>().interactable = (0 != MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings);
    }
  }

  void OnClickedGamble() {
    transform.Find("ButtonGamble").GetComponent<Button>().interactable = false;
    AudioManager.PlayOneShot("Audio/piab_click");
    gameObject.DispatchEvent( "play" );
    StartCoroutine( Spin() );
  }

  void onDeactivate( EventListenerArgs e ) {
    gameObject.SetActive( false );
  }

  void OnDisable() {
    AudioManager.StopSound("Audio/reel_spinning");
  }
  
  int getMultiplier() {
    // A prize is attempted with probability slotMachineRTP/2. For example, an RTP of 0.9 gives
    // 45%. Within that branch, index i wins with probability weight/total, so multiplier 1 wins
    // about 48% of the time.
    if( UnityEngine.Random.value > ( 1f - Common.appConfig.slotMachineRTP/2 ) ) {
      float x = UnityEngine.Random.value*PRIZE_PROBABILITY_TOTAL;
      for (int i=0; i<PRIZE_PROBABILITY.Length; i++) {
        if (x < PRIZE_PROBABILITY[i]) {
          return i;
        }
        x -= PRIZE_PROBABILITY[i];
      }
    }
    return 0;
  }
  
  void setReelPositionSymbol( int reel, int position, int symbol ) {
    // The symbol index is clamped so that 0 maps to 1.
    transform.Find( "Reel"+reel+"/ImageBackground/ImageSymbol"+position ).GetComponent<Image>().sprite = symbols[ Mathf.Clamp(symbol, 1, symbols.Length) ];
  }
  
  IEnumerator Spin() {
    int key = getMultiplier();
    // pre-set our prize to spin for
    for( int position = 1; position <= 3; position++ ) {
      int nLastSymbol = UnityEngine.Random.Range( 1, symbols.Length );
      for( int reel = 1; reel <= 3; reel++ ) {
        // For a prize, the multiplier itself is used as the sprite index across the middle row, so
        // multiplier k shows symbol k three times.
        setReelPositionSymbol( reel, position, ( position != 2 ) ? UnityEngine.Random.Range( 1, symbols.Length ) : ( ( key != 0 ) ? key : nLastSymbol ) );
        nLastSymbol = ( nLastSymbol + UnityEngine.Random.Range( 1, symbols.Length - Mathf.Clamp(reel-1,0,1) ) - 1 ) % (symbols.Length-1) + 1;
      }
    }
    // The reels stop in order. Each later reel stops at least 0.5 offset units after the previous
    // one, and offsets drop by 3 per second. Reel 1 therefore stops after roughly 0.17 to 0.83
    // seconds.
    fOffset[0] = 0.5f + UnityEngine.Random.value*2;
    fOffset[1] = fOffset[0] + 0.5f + UnityEngine.Random.value*1.5f;
    fOffset[2] = fOffset[1] + 0.5f + UnityEngine.Random.value*1.5f;
    int i;
    // animate them all including earnings timer
    for( i=0; i<3; i++ ) {
      transform.Find( "Reel"+(i+1)+"/ImageBlurred" ).gameObject.SetActive(true);
    }
    AudioManager.PlaySound( "Audio/reel_spinning", true );
    do {
      int nStoppedReels = 0;
      for( i=0; i<3; i++ ) {
        // A reel that reaches zero this frame is counted as stopped only on the next pass, after
        // its sound has played.
        if( 0 >= fOffset[i] ) { nStoppedReels += 1; continue; }
        fOffset[i] -= Time.deltaTime * 3;
        Transform t = transform.Find("Reel"+(i+1)+"/ImageBlurred");
        if( 0 >= fOffset[i] ) {
          t.gameObject.SetActive(false);
          AudioManager.PlaySound( "Audio/reel_stopped" );
        } else {
          // Shifting the uvRect by the remaining offset scrolls an eighth-height slice of the
          // blurred texture.
          t.GetComponent<RawImage>().uvRect = new Rect( 0, -fOffset[i],  1, 0.125f );
        }
      }
      if( 3 > nStoppedReels ) { yield return null; } else break;
    } while(true);
    AudioManager.StopSound( "Audio/reel_spinning" );
    // award winnings
    MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings *= key;
  }
  
  static float SUM( float[] a ) {
    float s = 0;
    for( int i=0; i<a.Length; i++ ) {
      s += a[i];
    }
    return s;
  }
}
