using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameDataTests
{
    [Fact]
    public void PreloaderBootsToMenuWithNewPlayer()
    {
        // Set to 0 first, so the last check shows the run itself set NeverSleep.
        Screen.sleepTimeout = 0;
        var data = Game.NewRun();
        var rays = GameObject.Find("LoadingIndicator").transform.Find("Rays");
        var logo = GameObject.Find("LogoImage").transform;
        Host.Run(2);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Same(data, GameData.instance);
        Assert.Same(data.gameObject, GameObject.Find("GameData"));
        Assert.True(rays.rotation.eulerAngles.z < 0);
        Assert.Equal(80, logo.position.y);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal((20000, 1, "Player (You)"), (data.UserData.Cash, data.UserData.Played, data.UserData.UserName));
    }

    [Fact]
    public void SecondGameDataDestroysItself()
    {
        var data = Game.NewRun();
        // AddComponent runs Awake at once, so the copy is already gone when the next lines check.
        new GameObject("Copy").AddComponent<GameData>();
        Assert.Same(data, GameData.instance);
        Assert.Null(GameObject.Find("Copy"));
    }

    [Fact]
    public void WithoutLogoTheMenuLoadsAtOnce()
    {
        Game.NewRun();
        UnityEngine.Object.Destroy(GameObject.Find("LogoImage"));
        Host.Run(2 * Host.Frame);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SavedSettingsAreReadByNextRun()
    {
        var data = Game.NewRun();
        data.Music = data.Sounds = 0;
        data.HumanVoice = 0;
        Host.Run(Host.Frame);
        // With nothing saved, the settings read back as 1, 1, 1 after the first frame, whatever
        // was set before it.
        Assert.Equal((1f, 1f, 1), (data.Music, data.Sounds, data.HumanVoice));
        data.Music = 0.5f;
        data.Sounds = 0.25f;
        data.HumanVoice = 0;
        data.SaveSettings();
        // keepPrefs leaves the PlayerPrefs values in place, as a restart of the game would.
        data = Game.NewRun(keepPrefs: true);
        Host.Run(Host.Frame);
        Assert.Equal((0.5f, 0.25f, 0), (data.Music, data.Sounds, data.HumanVoice));
    }

    [Fact]
    public void SavedUserDataLoadsInNextRunWithNameAndIdReset()
    {
        var data = Game.NewRun();
        Host.Run(2);
        data.UserData.Cash = 123;
        data.UserData.Points = 7;
        data.UserData.UserName = "Ann";
        data.UserData.UserFBID = "42";
        data.SaveUserData();
        Assert.Equal(123, JsonUtility.FromJson<GameData.UserDataModel>(PlayerPrefs.GetString("userDataLocal")).Cash);
        data = Game.NewRun(keepPrefs: true);
        Host.Run(2);
        // Cash and points come back as saved, but the name and the id come back as a new player's.
        Assert.Equal((123, 7, "Player (You)", "0"),
            (data.UserData.Cash, data.UserData.Points, data.UserData.UserName, data.UserData.UserFBID));
    }
}
