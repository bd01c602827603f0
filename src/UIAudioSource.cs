using UnityEngine;

using Prototypes;

public class UIAudioSource : MonoBehaviour{
    AudioSource audioSource;
    UIAudioSource uiAudioSource;

    private void Awake() {
        audioSource = GetComponent<AudioSource>();
        // Singletonify receives the field itself, which this class never assigns.
        Functions.Singletonify(uiAudioSource, this);
    }

    public void PlayClipOnce(AudioClip clip) {
        audioSource.PlayOneShot(clip);
    }
}
