/*
 * Runs one stage: Awake finds the shared managers, or creates them in test mode, and picks the
 * stage name. Start loads the stage from ServerManager and builds the board, inventory and camera;
 * outside test mode it also fetches and updates the player's stage stats. gameTime counts up every
 * frame and serves both the box warnings and the clear time. BoardManager calls CheckGameStatus
 * after each blast; it ends the stage as cleared when every pig is dead, or as lost when every
 * item count is zero, and checks the clear first. StageClear records a first clear online and
 * applies a pending milestone.
 */
using System;
using Prototypes;
using System.Linq;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [HideInInspector] public GameObject currentItemObj;
    public bool IsTestMode;
    public string StageName;
    public string NextStageName;
    /// <summary>
    /// Replaced in Start by the dictionary from ServerManager, keyed by bomb type names such as
    /// NormalBomb.
    /// </summary>
    public Dictionary<string, int> inventory = new Dictionary<string, int>();
    /// <summary>
    /// Filled by BoardManager.GenerateBoard with every pig it spawns.
    /// </summary>
    public List<GameObject> enemies = new List<GameObject>();
    public string gameStatus;
    public string currentItem;
    public float gameTime = 0;
    public string MileStoneWhenClear;

    private StageStats stageStats;
    private ServerManager serverManager;
    private PlayfabManager playfabManager;
    public BoardManager boardManager;
    public InventoryManager inventoryManager;
    private PanelManager panelManager;
    private SceneSelectManager sceneSelectManager;
    private PigSound pigSound;
    private TutorialManager tutorialManager;
    private CameraPositionController cameraPositionController;
    public string TestStageName;


    /// <summary>
    /// Test mode creates its own managers and reads the stage from the PlayerPrefs key "test" or
    /// from TestStageName. The tutorial and pig sound objects are only found outside test mode.
    /// </summary>
    void Awake()
    {
        // The main camera must carry a CameraPositionController; Start uses it after the board is
        // built.
        cameraPositionController = Camera.main.GetComponent<CameraPositionController>();
        if (IsTestMode)
        {
            GameObject playfabManagerObj = new GameObject("PlayfabManager");
            playfabManager = playfabManagerObj.AddComponent<PlayfabManager>();
            GameObject sceneManagerObj = new GameObject("SceneSelectManager");
            sceneSelectManager = sceneManagerObj.AddComponent<SceneSelectManager>();
            
            // An empty saved value falls back to TestStageName.
            var savedStageName = PlayerPrefs.GetString("test","");
            if(!string.IsNullOrEmpty(savedStageName)){
                StageName = savedStageName;
            }
            else{
                StageName = TestStageName;
            }
            
            
        }
        else
        {
            playfabManager = GameObject.Find("PlayfabManager").GetComponent<PlayfabManager>();
            sceneSelectManager = GameObject.Find("SceneSelectManager").GetComponent<SceneSelectManager>();
            pigSound = GameObject.Find("PigSound").GetComponent<PigSound>();
            tutorialManager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
            
            StageName = sceneSelectManager.currentStageName;
        }
    }

    // Start is called before the first frame update
    async void Start()
    {
        panelManager = GameObject.Find("PanelManager").GetComponent<PanelManager>();
        serverManager = GameObject.Find("ServerManager").GetComponent<ServerManager>();

        // ステージ情報の取得 Excel
        var stage = serverManager.GetStageInfos(StageName);

        // The casts must match the value types GetStageInfos stores under these keys, or they
        // throw.
        NextStageName = (string)stage["nextStage"];


        MyLog.Print("milestone:" + (string)stage["mileStone"]);
        // An empty milestone keeps whatever MileStoneWhenClear already holds.
        if (!string.IsNullOrEmpty((string)stage["mileStone"]))
        {
            MileStoneWhenClear = (string)stage["mileStone"];
        }
        


        boardManager.GenerateBoard((List<List<string>>)stage["map"]);
        inventory = (Dictionary<string, int>)stage["inventory"];
        inventoryManager.InitializeInventory();

        // Both counts are the sheet's last used row and column, so they include the marker column
        // and any non-map rows.
        int rowNum = (int)stage["rowNum"];
        int columnNum = (int)stage["columnNum"];
        cameraPositionController.InitializeMainCameraPosition(columnNum, rowNum);

        // Stage Stats はテストモードでは初期値、otherwise　playerdata 
        if(!IsTestMode){
            // Start returns to the engine at this await; stageStats stays null until the fetch
            // completes.
            stageStats = await playfabManager.GetStageStats(StageName);
            await playfabManager.AddUserAttempt(StageName,stageStats);
            Debug.Log("stagestats loaded! Attempt: " + stageStats.Attempt);
        }

        
    }

    // Update is called once per frame
    void Update()
    {
        gameTime += Time.deltaTime;
    }

    public void ConsumeCurrentItem()
    {
        // currentItem must be an inventory key, since the indexer throws otherwise; a zero count
        // only logs an error and leaves the inventory unchanged.
        if (inventory[currentItem] <= 0)
        {
            Debug.LogError("trying to consume item but item:" + currentItem + " is already zero!");
        }
        else
        {
            inventory[currentItem] -= 1;
            inventoryManager.UpdateInventory();
        }
    }

    public void CheckGameStatus()
    {
        foreach (var obj in enemies)
        {
            MyLog.Print(obj.ToString());
            MyLog.Print(obj.activeInHierarchy.ToString());
        }

        // All returns true for an empty list, so a stage with no pigs counts as cleared at the
        // first check; because clear is tested first, a blast that kills the last pig wins even if
        // no items remain.
        var ifAllEnemiesDead = enemies.All(obj => obj.GetComponent<PigController>().isDead);
        if (ifAllEnemiesDead)
        {
            panelManager.EnablePanel("DisableUserInputPanel");
            StageClear();
            return;
        }


        // E.g. {NormalBomb: 0, VerticalBomb: 1} is not depleted; an empty inventory is.
        var ifAllItemsDepleted = inventory.All(item => item.Value == 0);
        if (ifAllItemsDepleted)
        {
            panelManager.EnablePanel("DisableUserInputPanel");
            GameOver();
            return;
        }
    }

    public async void StageClear()
    {
        Debug.Log("Stage Clear");
        // Test mode has no signed-in player, pig sound or tutorial, so only the clear panel is shown.
        if (IsTestMode)
        {
            panelManager.EnablePanel("GameClearPanel");
            return;
        }
        pigSound.StopSound();
        MyLog.Print("Mile Stone to be granted: " + MileStoneWhenClear);

        // ステージクリア情報を初回クリアだったら書き換える ＆ statsのクリア時間, クリアタイムを更新　
        if (!playfabManager.player.ClearedStages.Contains(StageName))
        {
            Debug.Log("StageStats: " + stageStats?.ToString());
            // Stats change and 200 CO are granted only when the stage is not yet in the player's
            // cleared list.
            stageStats.Cleared = true;
            // A stored ClearGameTime of 0 means none yet; otherwise the lower time is kept, e.g.
            // stored 42.5 and gameTime 30 give 30.
            if(stageStats.ClearGameTime == 0 || stageStats.ClearGameTime > gameTime)
                stageStats.ClearGameTime = gameTime;
            stageStats.ClearedTime += 1;
			bool result1 = await playfabManager.MarkStageAsNewlyCleared(StageName,stageStats);

            bool result2 = await playfabManager.GrantVirtualCurrency(200, "CO");
            if(result1 & result2)
            {
                panelManager.EnablePanel("GameClearPanel");
            }
        }
		panelManager.EnablePanel("GameClearPanel");

		// tutorialManager is only found outside test mode, which returned above.
		if(!string.IsNullOrEmpty(MileStoneWhenClear) && !tutorialManager.HasCompletedMileStone(MileStoneWhenClear)){
			// マイルストーンをクリアしていなかったらしちゃう
			MyLog.Print("Setting mile stone: "+ MileStoneWhenClear);

            // マイルストーンをクリアとする
            tutorialManager.SetMileStoneAsCompleted(MileStoneWhenClear);
			
            // チュートリアル完了なので、ステージセレクトへ飛ばす
            if(MileStoneWhenClear == "ClearedFirstStage"){
                tutorialManager.SceneLoadedInTutorialManager(SceneManager.GetActiveScene(),LoadSceneMode.Single);
            }

			
		}
    }


    public void GameOver()
    {
        Debug.Log("Game over");
        panelManager.EnablePanel("GameOverPanel");
    }

    public void OnReloadButtonClicked()
    {
        // Reloads GameScene with the same stage name.
        sceneSelectManager.StartLoadScene("GameScene",StageName);
    }


    /// <summary>
    /// async void, so the caller never waits for the grant.
    /// </summary>
    public async void GrantCurrencyInGame(int amount,string currency,Vector2 pos)
    {
        await playfabManager.GrantVirtualCurrency(amount,currency);
    }

}
