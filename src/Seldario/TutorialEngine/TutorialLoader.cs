using UnityEngine;

namespace Seldario.TutorialEngine
{
    /// <summary>
    /// The scene's tutorial content: one child object per tutorial, named after it.
    /// </summary>
    public class TutorialLoader : MonoBehaviour
    {
        public static TutorialLoader instance;
        [HideInInspector] public string loadedTutorialName;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// With show, only the child named after the tutorial is active.
        /// </summary>
        public void Load(string tutorialName, bool show)
        {
            loadedTutorialName = tutorialName;
            if (!show) return;
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject content = transform.GetChild(i).gameObject;
                content.SetActive(content.name == tutorialName);
            }
        }
    }
}
