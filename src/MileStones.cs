/// <summary>
/// String keys for progress milestones; TutorialNames uses them as the MileStone condition of later
/// tutorials.
/// </summary>
public class MileStones
{
    public const string ClearedFirstStage = "ClearedFirstStage";
    public const string UnlockedStageOfVerticalBomb = "UnlockedStageOfVerticalBomb";
    public const string UnlockedStageOfHorizontalBomb = "UnlockedStageOfHorizontalBomb";
    public const string UnlockedStageOfChooseBombInInventory = "UnlockedStageOfChooseBombInInventory";
}
