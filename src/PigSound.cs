/*
 * Plays a random pig clip from PigSoundClips after each randomly drawn interval. StopSound ends
 * this for good and also mutes the AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

using Prototypes;

public class PigSound : MonoBehaviour{
    AudioSource audioSource;
    float currentTime;
    public float AverageSoundSpan;
    float span;

    public List<AudioClip> PigSoundClips = new List<AudioClip>();
    bool hasStopped = false;

    private void Awake() {
        // Interval is half of AverageSoundSpan plus AverageSoundSpan scaled by the value from
        // GetRandomValueBtw(1, 0).
        span = AverageSoundSpan / 2f + AverageSoundSpan * Functions.GetRandomValueBtw(1f, 0f);
        audioSource = GetComponent<AudioSource>();
    }

    private void Update() {
        if (hasStopped) return;
        currentTime += Time.deltaTime;
        if (currentTime > span) {
            currentTime = 0f;
            MyLog.Print("Played Pig sound" + span.ToString());
            audioSource.PlayOneShot(Functions.GetRandom(PigSoundClips));
            // A fresh span is drawn after each clip, so the gaps between sounds vary.
            span = AverageSoundSpan / 2f + AverageSoundSpan * Functions.GetRandomValueBtw(1f, 0f);
        }
    }

    public void StopSound() {
        hasStopped = true;
        audioSource.volume = 0f;
    }

    public void PlayPigLaughSound() {
    }
}
