using Lanretor.Events;
using Lanretor.Social;
using Lanretor.Util;

/// <summary>
/// The game's Facebook button: signs in or out through FacebookManager and tells the frames how
/// it went with the FBLoggedIn, FBLoggedInError and FBLoggedOut events.
/// </summary>
public class RMFBManager : SingletonBehaviour<RMFBManager>
{
    /// <summary>
    /// A refused, cancelled or failed login raises FBLoggedInError.
    /// </summary>
    public void LoginFB()
    {
        SingletonBehaviour<FacebookManager>.Instance.LogInWithReadPermissions(
            (manager, result) => SingletonBehaviour<EventManager>.Instance.TriggerEvent(new FBLoggedIn()),
            (manager, result) => SingletonBehaviour<EventManager>.Instance.TriggerEvent(new FBLoggedInError()));
    }

    /// <summary>
    /// FBLoggedOut is raised once the SDK reports the session closed. Nothing happens when no one
    /// is logged in.
    /// </summary>
    public void LogoutFB()
    {
        SingletonBehaviour<FacebookManager>.Instance.LogOut(
            manager => SingletonBehaviour<EventManager>.Instance.TriggerEvent(new FBLoggedOut()));
    }
}
