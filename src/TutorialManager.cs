/*
 * Starts tutorials when scenes load. On each sceneLoaded event, a tutorial from
 * TutorialNames.TutorialInfos is loaded through TutorialLoader if it is not yet completed, belongs
 * to that scene and has its milestone done (when it names one). It is then saved as completed 0.2
 * seconds later. In GameScene, three particular tutorials also show the bomb explanation panel
 * with their own image and text. Completion of tutorials and milestones is a PlayerPrefs string
 * under a "Tutorial_" or "MileStone_" prefix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

using Prototypes;
using Seldario.TutorialEngine;

public class TutorialManager : MonoBehaviour{
    static TutorialManager tutorialManager;
    GameObject bombExplanation;
    public Sprite[] bombExplanationImages;
    string currentTutorial;

    public bool DeleteAllTutorialData = false;

    private void Awake() {
        Functions.Singletonify(ref tutorialManager, this);

        // Removes each tutorial's completion key so every tutorial can run again; milestone keys
        // are kept.
        if (DeleteAllTutorialData) {
            foreach (string tutorialName in TutorialNames.TutorialInfos.Keys) {
                PlayerPrefs.DeleteKey("Tutorial_" + tutorialName);
            }
        }

        SceneManager.sceneLoaded += SceneLoadedInTutorialManager;
    }

    public void SceneLoadedInTutorialManager(Scene nextScene, LoadSceneMode mode) {
        MyLog.Print("Loading tutorial");

        if (nextScene.name == "GameScene") {
            // GameScene must contain an active BombExplanation when it loads, because Find does
            // not see inactive objects; a later call in the same scene keeps the one found then.
            if (!bombExplanation) bombExplanation = GameObject.Find("BombExplanation");
            // The panel starts hidden and is shown below only for a matching tutorial.
            bombExplanation.SetActive(false);
        }

        foreach (string tutorialName in TutorialNames.TutorialInfos.Keys) {
            MyLog.Print(tutorialName);
            if (HasCompletedTutorial(tutorialName)) continue;

            Dictionary<string, string> info = TutorialNames.TutorialInfos[tutorialName];
            // Every info needs a "Scene" key, because the indexer throws KeyNotFoundException when
            // it is absent; "MileStone" is optional.
            if (nextScene.name != info["Scene"]) {
                MyLog.Print(tutorialName + "continuing because scene");
                continue;
            }
            if (info.ContainsKey("MileStone") && !HasCompletedMileStone(info["MileStone"])) {
                MyLog.Print(tutorialName + "continuing because milestone");
                continue;
            }

            Debug.Log("Loading: " + tutorialName);
            TutorialLoader.instance.gameObject.SetActive(true);

            if (nextScene.name == "GameScene" && tutorialName == "1.2_DropNormalBomb") {
                Debug.Log(bombExplanation);
                bombExplanation.SetActive(true);
                Transform background = bombExplanation.transform.Find("Background").transform;
                // bombExplanationImages needs at least three entries: index 0 here, 2 for the
                // vertical bomb and 1 for the horizontal bomb.
                background.Find("ExplanationImage").GetComponent<Image>().sprite = bombExplanationImages[0];
                background.Find("ContentText").transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Welcome to Piggy Crash! \n You will be using a bomb to destroy piggies! \n A bomb can break this area↑";
                // The Next button hides the explanation panel again.
                background.Find("Buttons").transform.Find("NextBtn").GetComponent<AnimatedButton>().onClick.AddListener(() => {
                    bombExplanation.SetActive(false);
                });
            }

            if (nextScene.name == "GameScene" && tutorialName == "1.4_DropVerticalBomb") {
                bombExplanation.SetActive(true);
                Transform background = bombExplanation.transform.Find("Background").transform;
                background.Find("ExplanationImage").GetComponent<Image>().sprite = bombExplanationImages[2];
                background.Find("ContentText").transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Let's use a special bomb! \n A vertical bomb can crash 4 boxes above and below.";
                background.Find("Buttons").transform.Find("NextBtn").GetComponent<AnimatedButton>().onClick.AddListener(() => {
                    bombExplanation.SetActive(false);
                });
            }

            if (nextScene.name == "GameScene" && tutorialName == "1.5_DropHorizontalBomb") {
                bombExplanation.SetActive(true);
                Transform background = bombExplanation.transform.Find("Background").transform;
                background.Find("ExplanationImage").GetComponent<Image>().sprite = bombExplanationImages[1];
                background.Find("ContentText").transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Let's use another special bomb! \n A horizontal bomb can crash 4 boxes right and left.";
                background.Find("Buttons").transform.Find("NextBtn").GetComponent<AnimatedButton>().onClick.AddListener(() => {
                    bombExplanation.SetActive(false);
                });
            }

            TutorialLoader.instance.Load(tutorialName, true);
            // Completion is saved after 0.2 seconds whether or not the player finishes the
            // tutorial, so it runs once unless its key is deleted.
            StartCoroutine(SetTutorialAsCompleted(tutorialName, 0.2f));
        }
    }

    public bool HasCompletedTutorial(string tutorialName) {
        string value = PlayerPrefs.GetString("Tutorial_" + tutorialName, "");
        MyLog.Print("Has completed: " + tutorialName + ": is " + value + " & string is null empty is " + (value == null && value == "null").ToString());
        // A missing key gives "" from GetString, so only an empty value or the text "null" counts
        // as not done; any other value, e.g. "Completed", counts as done.
        return value != null && value != "null" && !string.IsNullOrEmpty(value);
    }

    IEnumerator SetTutorialAsCompleted(string tutorialName, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        MyLog.Print("Setting Comp: ", tutorialName);
        PlayerPrefs.SetString("Tutorial_" + tutorialName, "Completed");
    }

    public bool HasCompletedMileStone(string mileStone) {
        string value = PlayerPrefs.GetString("MileStone_" + mileStone, "");
        return value != null && value != "null" && !string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// Writes the value HasCompletedMileStone looks for, so tutorials naming this milestone become
    /// eligible on their scene's next load.
    /// </summary>
    public void SetMileStoneAsCompleted(string mileStone) {
        PlayerPrefs.SetString("MileStone_" + mileStone, "Completed");
    }

    private void OnTutorialCompleted() {
        MyLog.Print("Completed Tutorial: ", TutorialLoader.instance.loadedTutorialName);
    }
}
