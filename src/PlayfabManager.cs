/*
 * Wraps PlayFab client calls for a custom-ID account flow: CreateSignUpAccount makes an account
 * under a new random ID, TrySignUp sets the display name and starting user data and then logs in
 * again, and TryLogIn logs in an existing ID. InitializePlayer copies the login payload into the
 * shared player object, which the stage and currency methods later read and update. Stage progress
 * is kept as JSON strings in PlayFab user data, one key per stage plus keys for current, last
 * cleared and all cleared stages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayfabManager : MonoBehaviour
{
    /// <summary>
    /// Passed by reference to Functions.Singletonify in Awake together with this instance.
    /// </summary>
    [HideInInspector]
    public static PlayfabManager playfabManager;

    public PanelManager panelManager;

    public Player player = new Player();
    public LogInStatus logInStatus = LogInStatus.UnloggedIn;

    /// <summary>
    /// Makes each login response carry profile, currency, inventory and user data; InitializePlayer
    /// reads the profile name, currency and three user data keys from that payload.
    /// </summary>
    private static GetPlayerCombinedInfoRequestParams DefaultInfoParams { get; } = new GetPlayerCombinedInfoRequestParams
    {
        GetUserAccountInfo = true,
        GetPlayerProfile = true,
        GetUserVirtualCurrency = true,
        GetUserInventory = true,
        GetUserData = true
    };

    void Awake()
    {
        Functions.Singletonify(ref playfabManager, this);
        // Set in Awake so it is in place before any client call below.
        PlayFabSettings.staticSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
    }

    public async Task<PlayFabResult<LoginResult>> TryLogIn(string customId)
    {
        // ログイン処理 ストアとデータの読み込みを有効にする
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            CustomId = customId,
            CreateAccount = false,
            InfoRequestParameters = DefaultInfoParams
        };
        // With CreateAccount false an unknown ID returns an error instead of a new account; the
        // caller must check result.Error.
        return await PlayFabClientAPI.LoginWithCustomIDAsync(request);
    }

    // カスタムIDを発行してアカウントを作る
    public async Task<string> CreateSignUpAccount()
    {
        // 独自の方法でカスタムIDをつくる
        string customId = Functions.GenerateUUID(32);

        // 発行したIDを用いてアカウント作成
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            CustomId = customId,
            CreateAccount = true,
            InfoRequestParameters = DefaultInfoParams
        };

        // This login also opens the session that the later TrySignUp updates run under.
        var result = await PlayFabClientAPI.LoginWithCustomIDAsync(request);
        if (result.Error != null)
        {
            Debug.LogError(result.Error.GenerateErrorReport());
            // Null signals failure; on success the ID is only returned, while InitializePlayer
            // later reads it from the PlayerPrefs key CustomID.
            return null;
        }

        return customId;
    }

    // ユーザ名を登録、初期アイテムや登録セクションの変更
    public async Task<PlayFabResult<LoginResult>> TrySignUp(string customId, string name)
    {
        // 表示名の登録
        var isNameUpdated = await TryUpdateUserDisplayName(name);

        // Runs even when the name update failed, so both writes are attempted before the check.
        var isDataInitialized = await TryInitializeUserData();

        if (!isNameUpdated || !isDataInitialized)
        {
            // Null means sign-up failed and no new login was made.
            return null;
        }

        // ログイン
        return await TryLogIn(customId);
    }

    // タイトル表示名が利用可能かどうかを返す
    public async Task<bool> CheckDisplayNameAvailable(string name)
    {
        GetAccountInfoRequest request = new GetAccountInfoRequest() { TitleDisplayName = name };
        var result = await PlayFabClientAPI.GetAccountInfoAsync(request);
        // A successful lookup means an account already uses the name, so it is reported as taken.
        if (result.Error == null)
        {
            return false;
        }
        else if (result.Error.Error == PlayFabErrorCode.AccountNotFound)
        {
            // Only AccountNotFound counts as available; any other error returns false below.
            return true;
        }
        UnityEngine.Debug.LogWarning("Someting wrong while checking display name availability");
        return false;
    }

    // タイトル表示名の登録
    public async Task<bool> TryUpdateUserDisplayName(string newName)
    {
        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = newName
        };
        var result = await PlayFabClientAPI.UpdateUserTitleDisplayNameAsync(request);
        return result.Error == null;
    }

    // ユーザーデータの初期項目を登録する
    public async Task<bool> TryInitializeUserData()
    {
        // These three keys are the ones InitializePlayer indexes, so they must exist before a
        // player is initialized; ClearedStages starts as the JSON of an empty StageList.
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>
            {
                {"CurrentStage", "1-1"},
                {"LastClearedStage", ""},
                {"ClearedStages", JsonUtility.ToJson(new StageList { Stages = new List<string>() })}
            }
        };
        var result = await PlayFabClientAPI.UpdateUserDataAsync(request);

        return result.Error == null;
    }

    // ゲームプレイヤー init
    public void InitializePlayer(PlayFabResult<LoginResult> result)
    {
        // The UserData indexer throws if any of the three keys is absent, for example when sign-up
        // data was never written.
        player.DisplayName = result.Result.InfoResultPayload.PlayerProfile.DisplayName;
        player.CustomID = PlayerPrefs.GetString("CustomID");
        player.PlayfabID = result.Result.PlayFabId;
        player.Wallet = result.Result.InfoResultPayload.UserVirtualCurrency;
        player.CurrentStage = result.Result.InfoResultPayload.UserData["CurrentStage"].Value;
        // ClearedStages is stored as StageList JSON, so it is parsed and only its list is kept.
        player.ClearedStages = JsonUtility.FromJson<StageList>(result.Result.InfoResultPayload.UserData["ClearedStages"].Value).Stages;
        player.LastClearedStage = result.Result.InfoResultPayload.UserData["LastClearedStage"].Value;
    }

    // ステージ情報取得
    // 参考: https://docs.microsoft.com/en-us/gaming/playfab/features/data/playerdata/quickstart
    public async Task<StageStats> GetStageStats(string stageName)
    {
        Debug.Log(stageName + "@GetStageStats");
        GetUserDataRequest getDataRequest = new GetUserDataRequest
        {
            Keys = new List<string> { stageName }
        };

        var result = await PlayFabClientAPI.GetUserDataAsync(getDataRequest);

        if (result.Error != null)
        {
            Debug.LogError(result.Error.GenerateErrorReport());
        }

        // まだプレイデータがない場合は新規で作成する
        if (result.Result.Data.ContainsKey(stageName))
        {
            return JsonUtility.FromJson<StageStats>(result.Result.Data[stageName].Value);
        }

        // A first visit counts as attempt 1, with no clear, zero times and no stars.
        StageStats initialStageStats = new StageStats
        {
            Attempt = 1,
            Cleared = false,
            ClearedTime = 0,
            ClearGameTime = 0,
            Stars = new List<int>()
        };

        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string> { { stageName, JsonUtility.ToJson(initialStageStats) } }
        };
        // A failed write is only logged; the defaults are still returned.
        var result2 = await PlayFabClientAPI.UpdateUserDataAsync(request);
        if (result2.Error != null)
        {
            Debug.LogError(result2.Error.GenerateErrorReport());
        }
        Debug.Log("InitialStageStats: " + JsonUtility.ToJson(initialStageStats));
        return initialStageStats;
    }

    // サーバー側に試行回数を追加させ、追加後のプレイ回数を返す
    public async Task<int> AddUserAttempt(string stageName, StageStats stageStats)
    {
        // The passed object is changed before the request, so after a failure it keeps the higher
        // count while 0 is returned; for example, Attempt 3 becomes 4 either way.
        stageStats.Attempt += 1;
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string> { { stageName, JsonUtility.ToJson(stageStats) } }
        };
        var result = await PlayFabClientAPI.UpdateUserDataAsync(request);

        if (result.Error != null)
        {
            return 0;
        }

        return stageStats.Attempt;
    }

    // ステージを攻略済みとしてデータを更新する
    public async Task<bool> MarkStageAsNewlyCleared(string stageName, StageStats stageStats)
    {
        // Local state changes before the server write and is not rolled back; Add does not check
        // for an existing entry, so a repeated call stores the stage name twice.
        player.ClearedStages.Add(stageName);
        player.LastClearedStage = stageName;
        // All four keys go in one request, and CurrentStage is set to the cleared stage itself.
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>
            {
                { "CurrentStage", stageName },
                { "LastClearedStage", stageName},
                { "ClearedStages", JsonUtility.ToJson(new StageList { Stages = player.ClearedStages }) },
                { stageName, JsonUtility.ToJson(stageStats) }
            }
        };
        var result = await PlayFabClientAPI.UpdateUserDataAsync(request);

        return result.Error == null;
    }

    // プレイヤーに該当するCurrencyの付与
    public async Task<bool> GrantVirtualCurrency(int amount, string currency)
    {
        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest
        {
            Amount = amount,
            VirtualCurrency = currency
        };

        var result = await PlayFabClientAPI.AddUserVirtualCurrencyAsync(request);
        // On error the wallet is left unchanged.
        if (result.Error != null) { Debug.LogError(result.Error.GenerateErrorReport()); return false; }

        Debug.Log("Current Balance: " + result.Result.Balance);

        // ウォレットの更新
        player.Wallet[currency] = result.Result.Balance;

        return result.Error == null;
    }
}
