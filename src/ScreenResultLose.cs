/*
 * A brief loss banner. Activate plays one of two lose sounds at random and shows the banner. It
 * fades in, holds for one second, then hides itself. It also hides as soon as the card screen is
 * disabled.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScreenResultLose : MonoBehaviour {
  
  public void Activate() {
    AudioManager.PlayOneShot("Audio/lose_" + (UnityEngine.Random.value<0.5f ? 0 : 1) );
    gameObject.SetActive(true);
  }
  
  void Start() {
    MainCanvas.screenCard.AddEventListener( "OnDisable", onDeactivate );
  }
  
  void onDeactivate(EventListenerArgs e) {
    gameObject.SetActive(false);
  }
  
  void OnEnable() {
    StartCoroutine("FadeIn");
  }
  
  void OnDisable() {
    // Stopping the coroutine here means the next enable restarts the fade from zero alpha.
    StopAllCoroutines();
  }
  
  System.Collections.IEnumerator FadeIn() {
    CanvasGroup canvas = GetComponent<CanvasGroup>();
    canvas.alpha = 0.0f;
    while( canvas.alpha < 1 ) {
      // Alpha rises 4 per second, so the fade-in takes about a quarter second.
      canvas.alpha = Mathf.Clamp( canvas.alpha + (Time.deltaTime*4), 0, 1 );
      yield return null;
    }
    yield return new WaitForSeconds( 1 );
    gameObject.SetActive( false );
  }
}
