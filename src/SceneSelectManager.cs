/*
 * Loads scenes for the whole game. StartLoadScene switches scenes and records the stage to play in
 * currentStageName, which other code reads. A sceneLoaded handler keeps currentSceneName in step,
 * and Singletonify keeps one instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Prototypes;

public class SceneSelectManager : MonoBehaviour{
    [HideInInspector] static SceneSelectManager sceneSelectManager;
    [HideInInspector] public PanelManager panelManager;

    public string currentSceneName;
    public List<string> ScenesNames;
    public string currentStageName = "";

    private void Awake() {
        Functions.Singletonify(ref sceneSelectManager, this);
        panelManager = GameObject.Find("PanelManager").GetComponent<PanelManager>();
        // The handler stays subscribed until this object is destroyed and records each newly loaded
        // scene name.
        SceneManager.sceneLoaded += SceneLoaded;
    }

    private void OnDestroy() {
        SceneManager.sceneLoaded -= SceneLoaded;
    }

    private void SceneLoaded(Scene nextScene, LoadSceneMode mode) {
        currentSceneName = nextScene.name;
    }

    public void StartLoadScene(string name, string stageName = "") {
        // In the Test scene, Test is reloaded whatever name is asked for, and the stage name is
        // stored even when empty. LoadScene completes on the next frame, so the assignment after
        // it still comes before the new scene starts.
        if (SceneManager.GetActiveScene().name == "Test") {
            SceneManager.LoadScene("Test");
            currentStageName = stageName;
        } else {
            // An unknown name is only logged; the async load is still attempted.
            if (!ScenesNames.Contains(name)) {
                Debug.LogError(name + " doesn't exist in scene names");
            }
            // An empty stage name keeps the previous one, e.g. going home leaves the last stage in
            // place.
            if (!string.IsNullOrEmpty(stageName)) {
                currentStageName = stageName;
            }
            SceneManager.LoadSceneAsync(name);
        }
    }
}
