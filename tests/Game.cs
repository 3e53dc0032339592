using Facebook.Unity;
using UnityEngine;
using Xunit;

// The engine stand-in is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>A new run of the preloader scene, as a new process has it, by a signed-out player.</summary>
    public static GameData NewRun(bool keepPrefs = false)
    {
        Engine.Reset();
        GameData.instance = null;
        FB.IsLoggedIn = false;
        FB.Account = null;
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        return Host.Preloader();
    }
}
