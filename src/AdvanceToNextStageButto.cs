using UnityEngine;
using UnityEngine.UI;

public class AdvanceToNextStageButto : MonoBehaviour{
    SceneSelectManager sceneSelectManager;
    GameManager gameManager;

    private void Start() {
        sceneSelectManager = GameObject.Find("SceneSelectManager").GetComponent<SceneSelectManager>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            OnBackToHomeButtonClicked();
        });
    }

    /// <summary>
    /// Despite the name, this loads GameScene with the next stage.
    /// </summary>
    private void OnBackToHomeButtonClicked() {
        sceneSelectManager.StartLoadScene("GameScene", gameManager.NextStageName);
    }
}
