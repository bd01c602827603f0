/*
 * Hides its own object when the attached video reaches its end, subscribing the end handler only
 * while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Video;

public class ExplosionController : MonoBehaviour
{
    VideoPlayer videoPlayer;

    void Awake()
    {
        // グレーディングだけ使用しているケースではVideoPlayerは不要
        videoPlayer = GetComponent<VideoPlayer>();
    }

    void OnEnable()
    {
        // 再生が終了した際の処理を登録
        videoPlayer.loopPointReached += EndReached;
    }

    void OnDisable()
    {
        // Removing the handler here keeps it from being added twice when the object is enabled
        // again.
        videoPlayer.loopPointReached -= EndReached;
    }

    /// <summary>
    /// 再生終了時に呼ばれる
    /// </summary>
    /// <param name="vp"></param>
    void EndReached(VideoPlayer vp)
    {
        // SetActive(false)するとOnDisableが呼ばれるらしい
        vp.gameObject.SetActive(false);
    }
}
