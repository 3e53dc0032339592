// The start: does the engine's part for the game's scripts (builds the scenes, runs frames) and
// prints what happened.
using UnityEngine;
using UnityEngine.SceneManagement;

var data = Host.Preloader();
Host.Run(2);
Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
Console.WriteLine("User data: " + JsonUtility.ToJson(GameData.instance.UserData));
Console.WriteLine($"Settings: Music {data.Music}, Sounds {data.Sounds}, HumanVoice {data.HumanVoice}");

var pins = new List<PinController>();
for (int row = 0; row < 4; row++)
    for (int i = 0; i <= row; i++)
        pins.Add(Host.Pin(pins.Count + 1, new Vector3(i - row / 2f, 0, row)));
Host.Run(Host.Frame);
// As a ball would: three pins pushed back, one tilted where it stands.
foreach (var pin in pins.Take(3)) pin.transform.position += new Vector3(0, 0, 0.3f);
pins[3].transform.rotation = Quaternion.Euler(20, 0, 0);
Host.Run(Host.Frame);
Console.WriteLine("Pins down: " + string.Join(", ", pins.Where(p => p.isDown).Select(p => p.PinID)));

/// <summary>Builds what the game's scenes hold, as the engine would load them, and runs frames.</summary>
public static class Host
{
    public const float Frame = 1 / 60f;

    /// <summary>The preloader scene, with the ad unit ids filled in as the inspector would.</summary>
    public static GameData Preloader()
    {
        var data = new GameObject("GameData").AddComponent<GameData>();
        data.AndroidInterstitialAd = "example-interstitial-unit";
        data.AndroidRewardedAd = "example-rewarded-unit";
        new GameObject("Rays").transform.parent = new GameObject("LoadingIndicator").transform;
        new GameObject("LogoImage");
        return data;
    }

    public static PinController Pin(int id, Vector3 position)
    {
        var pin = new GameObject("Pin " + id);
        pin.transform.position = position;
        pin.AddComponent<Rigidbody>();
        var controller = pin.AddComponent<PinController>();
        controller.PinID = id;
        return controller;
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / Frame); frame++) Engine.Step(Frame);
    }
}
