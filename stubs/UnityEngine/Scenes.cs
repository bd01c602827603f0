// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement), event system
// (UnityEngine.EventSystems) and video player (UnityEngine.Video).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => Engine.roots.Where(go => !go.destroyed).ToArray();
    }

    /// <summary>
    /// Only Single exists in this stub; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    // A load happens at the start of the next frame.
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string name) => Engine.RequestScene(name);
        /// <summary>
        /// Returns nothing in this stub, unlike Unity, where it returns an AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(string name) => Engine.RequestScene(name);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        internal static void RaiseSceneLoaded(Scene scene)
        {
            foreach (var handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                Engine.Guard(() => ((Action<Scene, LoadSceneMode>)handler)(scene, LoadSceneMode.Single));
        }

        internal static void ClearListeners() => sceneLoaded = null;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current =>
            Engine.ActiveObjects().Select(go => go.GetComponent<EventSystem>()).FirstOrDefault(e => e != null && e.enabled);

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        // Active objects with an Image whose rectangle holds the point, topmost (later siblings and
        // children) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Engine.ActiveObjects()
                .Where(go => go.GetComponent<Image>() != null && go.transform is RectTransform rect && rect.Contains(eventData.position))
                .Reverse()
                .Select(go => new RaycastResult { gameObject = go }));
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Video
{
    // Plays from OnEnable for clipLength seconds of game time, then raises loopPointReached.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public float clipLength = 1;
        float playedTime;
        bool playing;

        void OnEnable()
        {
            playedTime = 0;
            playing = true;
        }

        void Update()
        {
            if (!playing) return;
            playedTime += Time.deltaTime;
            if (playedTime < clipLength - 1e-4f) return;
            playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}
