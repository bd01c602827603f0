using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Clip through the scene's shared UIAudioSource on each click; the Button must be on the
/// same object.
/// </summary>
public class ButtonSound : MonoBehaviour
{
    public AudioClip Clip;

    // Start is called before the first frame update
    void Start()
    {
        // AudioSourceを追加
        gameObject.AddComponent<AudioSource>();

        // UI部品のButtonを取得
        Button SoundButton = GetComponent<Button>();

        // Buttonのイベントを追加
        SoundButton.onClick.AddListener(() =>
        {
            // Looked up on every click, so an object named "UIAudioSource" must exist whenever the
            // button is pressed.
            UIAudioSource uiAudioSource = GameObject.Find("UIAudioSource").GetComponent<UIAudioSource>();
            uiAudioSource.PlayClipOnce(Clip);
        });
    }
}
