/*
 * Keeps one instance via Singletonify and plays any given clip once through this object's
 * AudioSource. PlayOneShot lets the clip overlap sounds already playing.
 */
using UnityEngine;

using Prototypes;

public class UIAudioSource : MonoBehaviour{
    AudioSource audioSource;
    static UIAudioSource uiAudioSource;

    private void Awake() {
        audioSource = GetComponent<AudioSource>();
        Functions.Singletonify(ref uiAudioSource, this);
    }

    public void PlayClipOnce(AudioClip clip) {
        audioSource.PlayOneShot(clip);
    }
}
