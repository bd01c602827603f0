/// <summary>
/// The login state: either not yet logged in, or logged in successfully.
/// </summary>
public enum LogInStatus
{
    UnloggedIn,
    Success,
}
