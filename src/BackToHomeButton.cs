/*
 * Makes its Button load HomeScene through the SceneSelectManager found by name. Outside the Test
 * scene, the empty stage name leaves the manager's current stage unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackToHomeButton : MonoBehaviour{
    SceneSelectManager sceneSelectManager;

    private void Start() {
        sceneSelectManager = GameObject.Find("SceneSelectManager").GetComponent<SceneSelectManager>();
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            OnBackToHomeButtonClicked();
        });
    }

    private void OnBackToHomeButtonClicked() {
        sceneSelectManager.StartLoadScene("HomeScene", "");
    }
}
