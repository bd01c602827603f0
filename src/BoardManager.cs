/*
 * Builds a grid of prefab instances from rows of cell codes and keeps them in a row-then-column
 * table of object lists, then resolves bomb blasts against that table. GenerateBoard relies on
 * Awake having set the start position, fills the table and registers pigs with GameManager.
 * ExplodeBomb is started by a bomb. It picks objects in the blast shape by rounded world position,
 * breaks boxes and kills pigs, and removes both from the table. After a delay it hides the boxes,
 * asks GameManager to check the outcome and snaps the remaining objects to whole coordinates.
 * UpdateBoard lets lists in the table fall into empty cells below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prototypes;
using UnityEngine;


public class BoardManager : MonoBehaviour
{
    public GameManager gameManager;
    private PrefabManager prefabs;
    private CoinManager coinManager;
    public Vector2 BoardSize = new Vector2();
    // 二層リストだと空要素の削除が楽
    // "k": アイテムボックス
    // "p": 豚い
    // "r": 岩
    // "b": チュートリアルで使うボックス、
    public Dictionary<int,Dictionary<int,List<GameObject>>> board = new Dictionary<int,Dictionary<int,List<GameObject>>>();
    public Transform FloorTr;
    public Transform BoardOriginTr;
    public PrefabInfo[] PrefabInfos;
    public float cellWidth = 1f; // マスの幅を変えたい場合に調整

    /// <summary>
    /// Next spawn position, set from BoardOriginTr in Awake and never reset by GenerateBoard.
    /// </summary>
    private Vector2 currentInstancePosition;
    private Dictionary<string,GameObject> PrefabInfosDict = new Dictionary<string, GameObject> ();


    void Awake()
    {
        prefabs = GameObject.Find("PrefabManager").GetComponent<PrefabManager>();
        coinManager = GameObject.Find("CoinManager").GetComponent<CoinManager>(); 
        currentInstancePosition = BoardOriginTr.position;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void GenerateBoard(List<List<string>> boardInfo)
    {
        // Reverses the caller's list in place, so the last sheet row becomes row 0, which is
        // placed lowest.
        boardInfo.Reverse();
        BoardSize.y = boardInfo.Count; // rownum
        // Width comes from the first row only; an empty boardInfo throws here and a shorter later
        // row throws below.
        BoardSize.x = boardInfo[0].Count; // columnum

        // ボードの要素初期化
        for (int rowCount = 0; rowCount < BoardSize.y; rowCount++)
        {
            // After this loop every cell inside BoardSize holds its own list, possibly empty, so
            // any in-range lookup finds a list.
            board[rowCount] = new Dictionary<int, List<GameObject>>();
            for (int columnCount = 0; columnCount < BoardSize.x; columnCount++)
            {
                List<GameObject> objects = new List<GameObject>();
                board[rowCount][columnCount] = objects;
            }
        }

        // 生成
        for (int rowCount = 0; rowCount < BoardSize.y; rowCount++)
        {
            List<string> objectNameInfoList = boardInfo[rowCount];

            for (int columnCount = 0; columnCount < BoardSize.x; columnCount++)
            {
                var objectNameInfo = objectNameInfoList[columnCount];

                // emptyでなければ
                if (objectNameInfo != "n")
                {
                    // Comma-separated names stack several instances in one cell's list, in the
                    // given order.
                    string[] objectNames = objectNameInfo.Split(",");
                    foreach (string objectName in objectNames)
                    {
                        
                        var instantiatedObj = Instantiate(
                            prefabs.MapPrefabs[objectName],
                            new Vector3(currentInstancePosition.x, currentInstancePosition.y, 0),
                            Quaternion.identity,
                            BoardOriginTr);
                        
                        // The name "fu" gets z -0.01, every other name z 0.
                        instantiatedObj.transform.position = new Vector3(currentInstancePosition.x,currentInstancePosition.y, objectName == "fu"? -0.01f : 0);

                        // Pigs are also registered with GameManager, whose clear check reads the
                        // enemies list.
                        if (objectName == "p")
                        {
                            gameManager.enemies.Add(instantiatedObj);
                        }

                        board[rowCount][columnCount].Add(instantiatedObj);
                    }
                }
                currentInstancePosition = new Vector2(currentInstancePosition.x + cellWidth, currentInstancePosition.y);
            }
            // E.g. origin (0,0), cellWidth 1, three columns: row 0 spawns at x 0, 1, 2, then x
            // steps back by 3 and row 1 starts at (0,1).
            currentInstancePosition = new Vector2(currentInstancePosition.x - cellWidth * BoardSize.x, currentInstancePosition.y + cellWidth);
        }
    }


    public IEnumerator ExplodeBomb(Vector2 pos,BombController bombCon)
    {
        List<GameObject> objects2Inactivate = new List<GameObject>();

        // ensure to get all objects in the range of the bomb
        for (int row = 0; row < BoardSize.y; row++)
        {

            for (int column = 0; column < BoardSize.x; column++)
            {
                var objects = board[row][column];
                List<GameObject> rmList = new List<GameObject>();

                for (int i = 0; i < objects.Count; i++)
                {

                    var obj = objects[i];
                    // Distances compare rounded world positions, not table indices, so they count
                    // cells only while cells are one unit wide and the origin sits on whole
                    // coordinates.
                    Vector3Int roundObjPos = Vectors.Round(obj.transform.position);
                    Vector3Int roundPos = Vectors.Round(pos);
                    MyLog.Print("Round X:" +roundPos.x);
                    int horizontalDist = Math.Abs(roundPos.x - roundObjPos.x);
                    int verticalDist = Math.Abs(roundPos.y - roundObjPos.y);

                    var isInBombRange = true;
                    // NormalBomb hits objects whose row and column distances sum to at most
                    // BombRange, e.g. range 2 from (3,1) hits (4,2) but not (5,2); the vertical
                    // and horizontal bombs also need the same column or row. Any other BombType
                    // leaves every object in range.
                    if(bombCon.BombType == "NormalBomb" && verticalDist + horizontalDist > bombCon.BombRange)
                    {
                        isInBombRange = false;
                    }
                    else if(bombCon.BombType == "VerticalBomb" && (verticalDist > bombCon.BombRange || horizontalDist != 0))
                    {
                        isInBombRange = false;
                    }
                    else if(bombCon.BombType == "HorizontalBomb" && (horizontalDist > bombCon.BombRange || verticalDist != 0))
                    {
                        isInBombRange = false;
                    }

                    
                    if (isInBombRange)
                    {
                        if (obj.CompareTag("Box"))
                        {
                            
                            StartCoroutine(obj.GetComponent<BoxController>().BreakWithExplosion());
                            rmList.Add(obj);
                        }
                        else if (obj.CompareTag("Pig"))
                        {
                            // The reward shrinks with distance, for example 60 at distance 1 and
                            // 30 at distance 2. A pig in the bomb's own cell counts as distance 1.
                            int dist = Math.Max(horizontalDist + verticalDist, 1);
                            int amount = 60 / dist;
                            
                            StartCoroutine(coinManager.GenerateCoinUI(amount, obj.transform.position));
                            gameManager.GrantCurrencyInGame(amount,"CO",obj.transform.position);

                            // Die waits the same delay as this coroutine does below, and the
                            // clamped distance is never zero, so Die can divide its knock-back by
                            // it.
                            StartCoroutine(obj.GetComponent<PigController>().Die(bombCon.BombEffectTime - 0.35f, dist));
                            Debug.Log("Pig in the bomb range");
                            rmList.Add(obj);
                        }
                    }
                }
                // Removal waits until the cell's list has been scanned, since removing inside the
                // index loop would skip elements.
                foreach (var obj in rmList)
                {
                    board[row][column].Remove(obj);
                    objects2Inactivate.Add(obj);
                }
            }
        }

		yield return new WaitForSeconds(bombCon.BombEffectTime-0.35f);

        foreach (var obj in objects2Inactivate)
        {
            // Pigs stay active, keeping their thrown bodies on screen; only the other removed
            // objects, boxes here, are hidden.
            if(obj.tag != "Pig") obj.SetActive(false);
        }
        

        // Pigs are already marked dead here, since Die sets isDead before its wait.
        gameManager.CheckGameStatus();
        yield return new WaitForSeconds(0.75f);

        // Only objects still in the table are snapped, after another 0.75 seconds.
        RoundAllObjectsPositions();
    }

    /// <summary>
    /// Lets cells fall downward: each empty cell takes the list of the nearest non-empty cell above
    /// it.
    /// </summary>
    public void UpdateBoard()
    {
        Dictionary<int,Dictionary<int,List<GameObject>>> tmpBoard = new Dictionary<int,Dictionary<int,List<GameObject>>>();

        for (int row = 0; row < BoardSize.y; row++)
        {
            for (int column = 0; column < BoardSize.x; column++)
            {
                var objects = board[row][column]; // objectslist
                foreach(var obj in objects){
                    // A destroyed object tests false through Unity's object bool conversion; it is
                    // only logged.
                    if(!obj)
                    {
                        Debug.LogWarning("Null in board cell");
                    }
                }
                // Rows go bottom to top and a found list is moved with an empty list left behind;
                // e.g. a column empty, empty, box from row 0 up ends as box, empty, empty, since
                // row 1 then finds only emptied cells. Transforms are not moved here.
                if (objects.Count == 0)
                {
                    var k = row + 1;
                    while(true)
                    {
                        
                        
                        if(k >= BoardSize.y)break;
                        var objs = board[k][column];
                        if(objs.Count != 0)
                        {
                            board[row][column] = objs;
                            board[k][column] = new List<GameObject>();
                            break;
                        }
                        k+=1;
                    }

                }
            }
        }
    }

    

    /// <summary>
    /// Rounds each object still in the table to whole coordinates through Vectors.Round.
    /// </summary>
    private void RoundAllObjectsPositions()
    {
        for (int row = 0; row < BoardSize.y; row++)
        {
            for (int column = 0; column < BoardSize.x; column++)
            {
                var objects = board[row][column];
                foreach (var obj in objects)
                {
                    obj.transform.position = Vectors.Round(obj.transform.position);
                }
            }
        }
    }
}
