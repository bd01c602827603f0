/*
 * Builds the stage select grid for World1 from the stage name dictionary fetched from the server.
 * Stage buttons go into rows of four under StageSelectRowOrigin, and each one loads GameScene with
 * its stage. Stages are walked in list order, and two flags carry state between them. The stage
 * after the player's last cleared one is shown as current, and every stage after that is locked.
 * Until the first-stage tutorial is done, 1-1 is skipped and every later stage is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StageSelectManger : MonoBehaviour{
    SceneSelectManager sceneSelectManager;
    ServerManager serverManager;
    PlayfabManager playfabManager;
    PrefabManager prefabs;
    TutorialManager tutorialManager;

    public GameObject StageSelectRowOrigin;
    public GameObject ButtonOriginPrefab;
    public GameObject StageSelectButtonObjPrefab;

    public Sprite ClearedStageSprite;
    public Sprite CurrentStageSprite;
    public Sprite LockedStageSprite;

    public Dictionary<string, List<string>> StageNameDict = new Dictionary<string, List<string>>();

    bool lockFromNextStage = false;
    bool stageLocked = false;

    private void Awake() {
        sceneSelectManager = GameObject.Find("SceneSelectManager").GetComponent<SceneSelectManager>();
        playfabManager = GameObject.Find("PlayfabManager").GetComponent<PlayfabManager>();
        serverManager = GameObject.Find("ServerManager").GetComponent<ServerManager>();
        prefabs = GameObject.Find("PrefabManager").GetComponent<PrefabManager>();
        tutorialManager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
    }

    private async void Start() {
        // The rest of Start runs only after the server reply, possibly several frames later.
        StageNameDict = await serverManager.GetStageNameDict();

        foreach (string world in StageNameDict.Keys) {
            // Only World1 gets buttons; other worlds are ignored.
            if (world == "World1") {
                foreach (string stageName in StageNameDict[world]) {
                    if (stageName == "1-1") {
                        if (!tutorialManager.HasCompletedTutorial("1.1_SelectFirstStage")) {
                            MyLog.Print("AAA" + tutorialManager.gameObject.ToString());
                            stageLocked = true;
                            continue;
                        }
                        // With the tutorial done, the scene's FirstStageSelectButtonObject is
                        // removed before the real buttons are built. Unparenting takes it out of
                        // its parent's children at once, because Destroy only runs at the end of
                        // the frame.
                        GameObject go = GameObject.Find("FirstStageSelectButtonObject");
                        go.transform.parent = null;
                        Destroy(go);
                    }

                    // The first row is created when needed, so GetChild below always has a row to
                    // read.
                    if (StageSelectRowOrigin.transform.childCount == 0) {
                        Instantiate(ButtonOriginPrefab, StageSelectRowOrigin.transform);
                    }

                    GameObject lastButtonOrigin = StageSelectRowOrigin.transform.GetChild(StageSelectRowOrigin.transform.childCount - 1).gameObject;
                    // A full row of four starts a new one, e.g. the fifth stage opens the second
                    // row.
                    if (lastButtonOrigin.transform.childCount == 4) {
                        lastButtonOrigin = Instantiate(ButtonOriginPrefab, StageSelectRowOrigin.transform);
                    }

                    GameObject btnObj = Instantiate(StageSelectButtonObjPrefab, lastButtonOrigin.transform);
                    Button btn = btnObj.transform.Find("StageSelectButton").GetComponent<Button>();
                    btn.onClick.AddListener(() => {
                        // stageName is the foreach variable, so each listener captures its own
                        // stage.
                        OnSelectStageButtonClicked(stageName);
                    });
                    btn.transform.Find("StageNameText").GetComponent<TextMeshProUGUI>().text = stageName;

                    // A locked button can't be clicked and shows the locked sprite and image.
                    if (stageLocked) {
                        Debug.Log(stageName + " is locked");
                        btn.enabled = false;
                        btn.GetComponent<Image>().sprite = LockedStageSprite;
                        btn.transform.Find("LockedImage").gameObject.SetActive(true);
                    } else if (lockFromNextStage || string.IsNullOrEmpty(playfabManager.player.LastClearedStage)) {
                        btn.GetComponent<Image>().sprite = CurrentStageSprite;
                        stageLocked = true;
                    }

                    Debug.Log(playfabManager.player.LastClearedStage);
                    // The match is checked after the sprite is chosen, so the next stage becomes
                    // current. E.g. with 1-3 cleared, 1-1 to 1-3 keep the default sprite, 1-4 is
                    // current, and 1-5 onward are locked.
                    if (playfabManager.player.LastClearedStage == stageName) {
                        lockFromNextStage = true;
                    }
                }
            }
        }
    }

    public void OnSelectStageButtonClicked(string name) {
        sceneSelectManager.StartLoadScene("GameScene", name);
    }
}
