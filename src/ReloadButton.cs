/*
 * Fills the StageNameInput field with GameManager's stage name, then saves the field's text to
 * PlayerPrefs under "test" on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloadButton : MonoBehaviour{
    GameManager gameManager;
    InputField StageNameInput;
    public string inputStageName;

    private void Start() {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        StageNameInput = GameObject.Find("StageNameInput").GetComponent<InputField>();
        StageNameInput.text = gameManager.StageName;
        StageNameInput.onValueChanged.AddListener((string text) => {
            PlayerPrefs.SetString("test", StageNameInput.text);
        });
    }
}
