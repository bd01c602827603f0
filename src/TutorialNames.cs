/*
 * Defines the tutorial ids, their order and the conditions for each. AllTutorialNames gives the
 * sequence. TutorialInfos maps each id to a small property table: the scene it runs in under
 * "Scene" and, from the third entry on, a required milestone under "MileStone".
 */
using System.Collections.Generic;

public class TutorialNames
{
    public const string SelectFirstStage = "1.1_SelectFirstStage";
    public const string DropNormalBomb = "1.2_DropNormalBomb";
    /// <summary>
    /// The constant's name and its string value differ; anything keyed on the string sees the
    /// value.
    /// </summary>
    public const string SelectSecondStage = "1.3_ClickAdvanceToNextStageButton";
    public const string DropVerticalBomb = "1.4_DropVerticalBomb";
    public const string DropHorizontalBomb = "1.5_DropHorizontalBomb";
    public const string ChooseBombInInventory = "1.6_ChooseBombInInventory";

    public static List<string> AllTutorialNames = new List<string>
        {
            SelectFirstStage,
            DropNormalBomb,
            SelectSecondStage,
            DropVerticalBomb,
            DropHorizontalBomb,
            ChooseBombInInventory,
        };
    
    /// <summary>
    /// The first two entries have no "MileStone" key, so reading that key directly throws for them;
    /// TryGetValue or ContainsKey avoids this.
    /// </summary>
    public static Dictionary<string,Dictionary<string,string>> TutorialInfos =  
        new Dictionary<string,Dictionary<string,string>>()
        {
            {SelectFirstStage,new Dictionary<string,string>(){{"Scene",SceneNames.HomeScene}}},
            {DropNormalBomb,new Dictionary<string,string>(){{"Scene",SceneNames.GameScene}}},
            {SelectSecondStage,new Dictionary<string,string>(){{"Scene",SceneNames.GameScene},{"MileStone",MileStones.ClearedFirstStage}}},
            {DropVerticalBomb,new Dictionary<string,string>(){{"Scene",SceneNames.GameScene},{"MileStone",MileStones.UnlockedStageOfVerticalBomb}}},
            {DropHorizontalBomb,new Dictionary<string,string>(){{"Scene",SceneNames.GameScene},{"MileStone",MileStones.UnlockedStageOfHorizontalBomb}}},
            {ChooseBombInInventory,new Dictionary<string,string>(){{"Scene",SceneNames.GameScene},{"MileStone",MileStones.UnlockedStageOfChooseBombInInventory}}},
        };
}
