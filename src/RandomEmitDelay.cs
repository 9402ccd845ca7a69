/*
 * Staggers effects so they don't start together. Awake pauses each assigned particle system and
 * stops and disables each animation, then a coroutine waits a random delay and plays them all
 * again.
 */
using UnityEngine;
using System.Collections;

public class RandomEmitDelay : MonoBehaviour {
  [SerializeField] ParticleSystem[] delayParticles;
  [SerializeField] Animation[] delayAnimations;
  [SerializeField] public float MaxDelay = 2.0f;

  void Awake() {
    foreach(var particle in delayParticles) {
      if(particle) {
        particle.Pause();
      }
    }
    
    foreach(var anim in delayAnimations) {
      if(anim) {
        anim.Stop();
        anim.enabled = false;
      }
    }

    // The float overload of Random.Range picks a delay from 0 to MaxDelay, so each instance gets
    // its own start offset.
    StartCoroutine(EnableAfterDelay(Random.Range(0,MaxDelay)));
  }
  
  IEnumerator EnableAfterDelay(float delay) {
    yield return new WaitForSeconds(delay);

    foreach(var p in delayParticles) {
      if(p) {
        p.Play();
      }
    }

    foreach(var anim in delayAnimations) {
      if(anim) {
        anim.enabled = true;
        anim.Play();
      }
    }
  }
}
