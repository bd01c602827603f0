/// <summary>
/// Scene names as string constants, so scene loads and tutorial entries share one spelling.
/// </summary>
public class SceneNames
{
    public const string TitleScene = "TitleScene";
    public const string HomeScene = "HomeScene";
    public const string GameScene = "GameScene";
}
