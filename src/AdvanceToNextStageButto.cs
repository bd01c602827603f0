/*
 * Makes its own Button load GameScene with the stage name GameManager gives as next. Start finds
 * SceneSelectManager and GameManager by object name, so both objects must be in the scene when it
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvanceToNextStageButto : MonoBehaviour{
    SceneSelectManager sceneSelectManager;
    GameManager gameManager;

    private void Start() {
        sceneSelectManager = GameObject.Find("SceneSelectManager").GetComponent<SceneSelectManager>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            OnAdvanceToNextStageButtonClicked();
        });
    }

    /// <summary>
    /// Loads GameScene with the next stage.
    /// </summary>
    private void OnAdvanceToNextStageButtonClicked() {
        sceneSelectManager.StartLoadScene("GameScene", gameManager.NextStageName);
    }
}
