/*
 * Runs the title screen login. A saved CustomID in PlayerPrefs leads straight to a PlayFab login.
 * Without one, a temporary sign-up id is created and the sign-up panel is shown. The sign-up
 * button checks the entered name, signs up with that id and saves the ids once it succeeds. Both
 * paths end in LoadGame, which sets up the player and loads HomeScene.
 */
using UnityEngine;
using TMPro;

using PlayFab;
using PlayFab.ClientModels;

public class TitleManager : MonoBehaviour{
    PlayfabManager playfabManager;
    ServerManager serverManager;
    SceneSelectManager sceneSelectManager;
    PanelManager panelManager;

    public ProgressBar progressBar;

    [SerializeField] bool DeleteAllPrefs = false;
    string signUpTemporaryCustomId = "";

    private void Awake() {
        playfabManager = GameObject.Find("PlayfabManager").GetComponent<PlayfabManager>();
        serverManager = GameObject.Find("ServerManager").GetComponent<ServerManager>();
        sceneSelectManager = GameObject.Find("SceneSelectManager").GetComponent<SceneSelectManager>();
        panelManager = GameObject.Find("PanelManager").GetComponent<PanelManager>();
    }

    private async void Start() {
        // Clearing every saved preference makes the empty CustomID check below treat the device as
        // new.
        if (DeleteAllPrefs) {
            PlayerPrefs.DeleteAll();
        }

        string customId = PlayerPrefs.GetString("CustomID", "");
        Debug.Log("CustomID: " + customId);

        if (string.IsNullOrEmpty(customId)) {
            Debug.Log("isnullorempty");
            // The id stays in a field and is written to PlayerPrefs only after sign-up succeeds.
            signUpTemporaryCustomId = await playfabManager.CreateSignUpAccount();
            panelManager.EnablePanel("SignUpPanel");
        } else {
            progressBar.EnableProgressBar();
            panelManager.DisablePanel("SignUpPanel");
            PlayFabResult<LoginResult> result = await playfabManager.TryLogIn(customId);
            LoadGame(result);
        }
    }

    public async void OnSignUpButtonClicked() {
        // Input is blocked during the checks, and each early return below unblocks it.
        panelManager.EnablePanel("DisableUserInputPanel");
        string name = GameObject.Find("SignUpNameInput").GetComponent<TMP_InputField>().text;

        // A name made only of ASCII spaces or full-width spaces (U+3000) counts as empty; other
        // whitespace, such as tabs, is not removed.
        if (string.IsNullOrEmpty(name.Replace(" ", "").Replace("\u3000", ""))) {
            Debug.Log("Name Empty!");
            panelManager.DisablePanel("DisableUserInputPanel");
            return;
        }

        bool isNameAvailable = await playfabManager.CheckDisplayNameAvailable(name);
        if (!isNameAvailable) {
            Debug.LogWarning("name already taken!");
            panelManager.DisablePanel("DisableUserInputPanel");
            return;
        }

        panelManager.DisablePanel("DisableUserInputPanel");
        panelManager.DisablePanel("SignUpPanel");
        progressBar.EnableProgressBar();

        PlayFabResult<LoginResult> result = await playfabManager.TrySignUp(signUpTemporaryCustomId, name);
        // A failed sign-up saves nothing and shows the panel again.
        if (result == null || result.Error != null) {
            Debug.LogWarning("Failed to sign up @OnSignUpButtonClicked, title.cs");
            panelManager.EnablePanel("SignUpPanel");
            return;
        }
        // With CustomID saved, the next launch logs in through Start's else branch instead of
        // signing up again.
        PlayerPrefs.SetString("CustomID", signUpTemporaryCustomId);
        PlayerPrefs.SetString("PlayfabID", result.Result.PlayFabId);
        LoadGame(result);
    }

    public async void LoadGame(PlayFabResult<LoginResult> result) {
        // A failed login is logged, and the player stays logged out.
        if (result == null || result.Error != null) {
            Debug.LogWarning("Failed to load, the login result is empty @LoadGame, title.cs");
            return;
        }
        // Player data is set up from the login result before the status becomes Success and
        // HomeScene loads.
        playfabManager.InitializePlayer(result);
        playfabManager.logInStatus = LogInStatus.Success;
        sceneSelectManager.StartLoadScene("HomeScene", "");
    }
}
