/// <summary>
/// The same bar drawn as a ring: Bar is the ring's radial fill.
/// </summary>
public class ProgressBarCircle : ProgressBar
{
}
