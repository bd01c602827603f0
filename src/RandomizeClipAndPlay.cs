/*
 * On Awake, assigns one randomly picked clip to the AudioSource and starts playing it.
 */
using UnityEngine;

using Prototypes;

public class RandomizeClipAndPlay : MonoBehaviour{
    public AudioClip[] clips;

    private void Awake() {
        GetComponent<AudioSource>().clip = Functions.GetRandom(clips);
        GetComponent<AudioSource>().Play();
    }
}
