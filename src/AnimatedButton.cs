using UnityEngine.UI;

/// <summary>
/// A Button under its own type name; only onClick is used.
/// </summary>
public class AnimatedButton : Button
{
}
