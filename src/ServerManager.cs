/*
 * Reads stage definitions from a workbook under Application.dataPath, one worksheet per stage id.
 * It returns them as a string-keyed dictionary that GameManager.Start unpacks by casting. Each row
 * is labelled in column A: M rows give map cells, B rows give bomb counts, NS gives the next stage
 * and MS a milestone; rows with a blank label are skipped. Player and StageStats are plain records
 * the game reads and updates through PlayfabManager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using PlayFab;
using PlayFab.ClientModels;
using ClosedXML.Excel;
using UnityEngine;

/// <summary>
/// ClearedStages is read by GameManager.StageClear to decide whether a clear is the first.
/// </summary>
public class Player
{
    public string PlayfabID;
    public string CustomID;
    public string DisplayName;
    public string CurrentStage;

    public string LastClearedStage;

    public Dictionary<string, int> Wallet = new Dictionary<string, int>(); // お金の管理
    public Dictionary<string, int> Items = new Dictionary<string, int>();
    public List<string> ClearedStages; 
}

// JsonUtility serializes objects only, so a list of stage ids is kept in this wrapper.
public class StageList
{
    public List<string> Stages;
}

public class StageStats
{
    public int Attempt; // key: user-プレイヤー({})-attempt
    public bool Cleared; // 一回でもクリアしたか user-プレイヤー-cleared
    public List<int> Stars; // クリアの具合
    public float ClearGameTime; // どのくらい早くクリアしたか user-プレイヤー-clear_game_time
    public int ClearedTime; // このステージを何回クリアしているか user-プレイヤー-cleared-time

}



public class ServerManager : MonoBehaviour
{
    [HideInInspector]
    public static ServerManager serverManager;

    /// <summary>
    /// The engine allows no Application.dataPath during construction, so the workbook is opened in
    /// Awake.
    /// </summary>
    private XLWorkbook workbook;
    private static string ExcelPath => Application.dataPath + ("/Files/StageInfos.xlsx");

    private void Awake()
    {
        // The workbook is opened once here and kept for every later lookup.
        Functions.Singletonify(ref serverManager,this);
        workbook = new XLWorkbook(ExcelPath);
        MyLog.Print("datapath: " + Application.dataPath);
    }

    public Dictionary<string,object> GetStageInfos(string stageId)
    {
        List<List<string>> mapInfo = new List<List<string>>();
        Dictionary<string, int> inventory = new Dictionary<string, int>();
        string nextStageName = "";
        string mileStone = "";
        
        var worksheet = workbook.Worksheet(stageId);
        // Both numbers are 1-based and count every used cell, so they include column A and the
        // non-map rows.
        int columnNum = worksheet.LastColumnUsed().ColumnNumber();
        int rowNum = worksheet.LastRowUsed().RowNumber();

        for(int rowCount =1; rowCount <= rowNum; rowCount++)
        {
            var rowInd = worksheet.Cell(rowCount,1).Value;
            if(rowInd.IsBlank) 
            {
                Debug.Log("blank");
                continue;
            }
            string rowIndicator  = rowInd.GetText();
            if (rowIndicator == "M")  // マップ情報取得
            {
                List<string> mapRow = new List<string>();
                // Blank and whitespace cells are skipped rather than kept, so an empty map cell
                // must be written as a code ("n" is the empty code GenerateBoard checks) to keep
                // columns aligned.
                for(int columnCount = 2; columnCount <= columnNum; columnCount++)
                {
                    var itemIndicator =worksheet.Cell(rowCount,columnCount).Value;
                    if(itemIndicator.IsBlank)continue;
                    string item = itemIndicator.GetText();
                    if(!string.IsNullOrEmpty(item) && !string.IsNullOrWhiteSpace(item))
                    {
                        mapRow.Add(item);
                    }
                    
                }
                // Rows keep sheet order here; GenerateBoard later reverses them.
                mapInfo.Add(mapRow);             
            }
            if(rowIndicator == "B") // インベントリ情報取得
            {
                for(int columnCount = 2; columnCount <= columnNum; columnCount++)
                {
                    var itemInd = worksheet.Cell(rowCount,columnCount).Value;
                    if(itemInd.IsBlank)continue;
                    string itemInvIndicator = itemInd.GetText();
                    // Cells read "prefix:count", e.g. "n:3" gives NormalBomb 3. Unknown prefixes
                    // are ignored, a repeated known prefix makes Add throw, and a non-numeric
                    // count makes int.Parse throw.
                    var item = itemInvIndicator.Split(":");
                    switch (item[0])
                    {
                        case "n":
                            inventory.Add("NormalBomb",int.Parse(item[1]));
                            break;
                        case "h":
                            inventory.Add("HorizontalBomb",int.Parse(item[1]));
                            break;
                        case "v":
                            inventory.Add("VerticalBomb",int.Parse(item[1]));
                            break;
                    }
                }
            }
            if(rowIndicator == "NS")
            {
                // Single quotes are stripped from the next stage name.
                nextStageName = worksheet.Cell(rowCount,2).Value.GetText().Replace("'","");
            }
            if(rowIndicator == "MS")
            {
                mileStone = worksheet.Cell(rowCount,2).Value.GetText();
            }

        }
        foreach (var item in inventory)
        {
            Debug.Log(item.Key + ": " + item.Value);
        }

        // These keys and value types are what GameManager.Start casts back.
        var stageInfo = new Dictionary<string,object>();
        stageInfo.Add("map",mapInfo);
        stageInfo.Add("inventory",inventory);
        stageInfo.Add("nextStage",nextStageName);
        stageInfo.Add("mileStone",mileStone);
        stageInfo.Add("rowNum",rowNum);
        stageInfo.Add("columnNum",columnNum);
    
        return stageInfo;
    }

    /// <summary>
    /// Returns a fixed table built in code without touching the workbook; with no await inside, the
    /// task is already complete when returned.
    /// </summary>
    public async Task<Dictionary<string,List<string>>> GetStageNameDict()
    {
        var stageNameDict= new Dictionary<string,List<string>>();
        stageNameDict.Add("World1", new List<string>(){
            "1-1","1-2","1-3","1-4","1-5","1-6","1-7","1-8","1-9","1-10","1-11","1-12","1-13","1-14","1-15","1-16","1-17","1-18","1-19","1-20",
        "D-1","D-2","D-3","D-4","D-5","D-6","D-7"
            });
        return stageNameDict;
    }
}
