using Facebook.Unity;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Keeps profile, settings, catalogs and ad objects alive across scenes through the static
/// instance.
/// </summary>
public class GameData : MonoBehaviour
{
    // Static singleton instance
    public static GameData instance;

    #region Public variables

    #region User Data module
    /// <summary>
    /// Saved as JSON under "userDataLocal". Field names are the JSON keys, so renaming a field
    /// stops its saved value from loading.
    /// </summary>
    [Serializable]
    public class UserDataModel
    {
        public string UserName;
        public string UserFBID;
        public string UserEmail;
        public int UserBall;
        public string OpenBalls;
        public string DailyRewarded;
        public int Points;
        public int Cash;
        public int Winings;
        public int Played;
        public int BestRecord;
    }
    #endregion

    #region Balls Module
    [Serializable]
    public class Ball
    {
        public float BallMass;
        public int CashPrice;
        public int PointsForOpen;
        public Sprite Image;
        public Texture Texture;
    }

    [Header("Balls List")]
    public List<Ball> Balls; //holds the all available Balls models with prices and individual parameters
    #endregion

    #region Scenes Module
    [Serializable]
    public class Scenes
    {
        public int SceneId;
        public string SceneTitle;
        public string SceneName;
        public Sprite SceneImage;
        public int SceneEntryFee;
        public int SceneCashPrize;
        public int ScenePointsPrize;
        public Texture AlleyTexture;
    }
    
    [Header("Scenes List")]
    public List<Scenes> ScenesList; //holds the all available scenes
    #endregion

    #region Settings Variables
    [Header("Settings Variables")]
    public float Music = 1f; //music volume
    public float Sounds = 1f; //sounds volume
    public int HumanVoice = 1; //enabling the human voice (1)
    #endregion

    #region Free Cash Bonuses
    [Header("Free Cash Bonuses")]
    public int FacebookConnectBonus = 10000; //one-time bonus (first connect to Facebook)
    public int FacebookShareBonus = 1000; //one-time bonus (first share)
    public int InviteBonusPerFriend = 50; //bonus per friend you invited
    public int DailyBonus = 1000; //bonus every 24 hours 
    public int RewardedVideoBonus = 1500; //bonus per watched on Rewarded video
    #endregion
    
    // Game modes types
    [HideInInspector]
    public enum GameModes
    {
        VSCPU, SINGLE
    }
    #endregion

    #region Internal variables
    public string ShareLink; //share link for Social networks

    public string AndroidMoreGamesURL; //google play apps url

    public string AppStoreMoreGamesURL; // apps store url

    #region Admob Ads
    [Header("Admob Ads")]
    [Header("Android Ads IDs")]
    public string AndroidInterstitialAd;
    public string AndroidRewardedAd;
    [Header("iOS Ads IDs")]
    public string IOSInterstitialAd;
    public string IOSRewardedAd;
    #endregion

    /// <summary>
    /// GetUserData replaces this object, so references to an older instance stop seeing later
    /// changes.
    /// </summary>
    [HideInInspector] public UserDataModel UserData; //local user data module (json string)

    #region Out Properties
    [HideInInspector]
    public bool isFBConnected;
    [HideInInspector]
    public bool FBFirstLogin;

    [HideInInspector]
    public int PlayerScore;
    [HideInInspector]
    public int RivalScore;
    [HideInInspector]
    public int SelectedScene;
    [HideInInspector]
    public GameModes GameMode;
    [HideInInspector]
    public int videoRewarded;
    #endregion

    #region UI update
    [HideInInspector]
    public bool UpdateGui = true; //global variable for update GUI
    #endregion
    public string RivalName = "Computer";
    public Sprite PlayerPhoto;
    public Sprite RivalPhoto;

    // ADS Variables
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;

    //for Loading icon
    private GameObject LoadingIndicator;
    #endregion


    /// <summary>
    /// Called first when application loaded (Initialization section)
    /// </summary>
    void Awake()
    {
        //Create gamedata instance
        if (instance == null)
        {
            // The first instance survives scene loads. A copy that comes with a reloaded scene is
            // destroyed, so state in the first one is kept.
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    #region FB Connection section

    /// <summary>
    /// Facebook initializing
    /// </summary>
    void InitCallback()
    {

        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();

            CheckFBConnection();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Check if we are connected to FB and logged in
    /// </summary>
    void CheckFBConnection()
    {
        if (FB.IsLoggedIn)
        {
            // The reply arrives asynchronously. isFBConnected becomes true only after a non-null
            // result.
            FB.API("/me?fields=id,first_name,email", HttpMethod.GET, delegate (IGraphResult response)
            {
                if (response.ResultDictionary != null)
                {
                    isFBConnected = true;

                    // The indexer throws if "id" or "first_name" is absent; only "email" is
                    // optional and checked first.
                    UserData.UserFBID = response.ResultDictionary["id"].ToString();
                    UserData.UserName = response.ResultDictionary["first_name"].ToString();

                    if (response.ResultDictionary.ContainsKey("email"))
                    {
                        UserData.UserEmail = response.ResultDictionary["email"].ToString();
                    }
                }

            });
        }
        else
        {
            isFBConnected = false;
        }

        //Get locally saved user data (json string)
        GetUserData();
    }

    /// <summary>
    /// Time stops while the Facebook overlay hides the game and restarts when the game is shown
    /// again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Facebook user authorization
    /// </summary>
    public void FBLogin()
    {
        var perms = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, delegate (ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                FB.API("/me?fields=id,first_name,email", HttpMethod.GET, delegate (IGraphResult response)
                {
                    if (response.ResultDictionary != null)
                    {
                        UserData.UserFBID = response.ResultDictionary["id"].ToString();
                        UserData.UserName = response.ResultDictionary["first_name"].ToString();

                        if (response.ResultDictionary.ContainsKey("email"))
                        {
                            UserData.UserEmail = response.ResultDictionary["email"].ToString();
                        }

                        isFBConnected = true;
                        FBFirstLogin = true;
                        // LoadScene takes effect on the next frame, so GetUserData below still
                        // runs in the current scene.
                        SceneManager.LoadScene("PreloaderScene"); //reload game
                        GetUserData();//Get locally saved user data (json string)
                    }
                });
            }
            else
            {
                isFBConnected = false;
                FBFirstLogin = false;
            }

            // This is checked after the login branch, so an error or cancel always clears both
            // flags and returns to the menu. It needs an object named "LogoImage" in the active
            // scene.
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                isFBConnected = false;
                FBFirstLogin = false;
                // The logo moves for 0.5 s after a 0.5 s delay, and the menu loads on completion.
                GameObject.Find("LogoImage").transform.DOMoveY(80, 0.5f).SetDelay(0.5f).OnComplete(() => SceneManager.LoadScene("MenuScene"));
            }
        });
    }

    #endregion

    /// <summary>
    /// Some initialization
    /// </summary>
    void Start()
    {
        // Always on the Screen
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //Initialize DOTween for animation
        //*** if you are using DOTween Pro - you can remove this initialization for properly initializing from DOTween Pro asset
        DOTween.Init(false, true, null);

        //prepare ads
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += RewardVideoFailedToLoad;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

        //Init RAM
        UserData = new UserDataModel();

        // Rotate RAYS icon
        GameObject.Find("LoadingIndicator").transform.Find("Rays").transform.DOLocalRotate(
            new Vector3(0, 0, -360), 0.75f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        //Facebook Initialization
        if (!FB.IsInitialized)
        {
            // Initialize FB SDK Plugin
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Signal an app activation App Event
            FB.ActivateApp();

            //Connection Facebook check
            CheckFBConnection();
        }

        //Ads initialization
        LoadInterstitialAd();
        // RewardBasedVideoAd is a shared instance, and its handlers are attached once above,
        // before the first load.
        LoadRewardedAd();

        //Initialize sounds and human voice settings
        Music = PlayerPrefs.GetFloat("MusicVolume", 1);
        // Defaults of 1 apply until SaveSettings has stored a value.
        Sounds = PlayerPrefs.GetFloat("SoundsVolume", 1);
        HumanVoice = PlayerPrefs.GetInt("HumanVoice", 1);
    }


    #region Interstitial and Rewarded ADS
    /// <summary>
    /// Load Interstitial Ad
    /// </summary>
    public void LoadInterstitialAd() {

        // Each call releases the previous ad and builds a new one with its own handlers. A load
        // failure or a close both call back here, so another request is always made.
        if (interstitial != null)
        {
            interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
            interstitial.OnAdClosed -= HandleInterstitialClosed;
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(AndroidInterstitialAd);
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Prepare other Interstitial AD
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        LoadInterstitialAd();
    }

    /// <summary>
    /// On Interstitial close handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleInterstitialClosed(object sender, EventArgs e)
    {
        LoadInterstitialAd();
    }

    /// <summary>
    /// Load Rewarded Ad
    /// </summary>
    public void LoadRewardedAd() {
        // Zero means no reward has been earned for the video being loaded.
        // HandleRewardBasedVideoRewarded sets it once the video completes.
        videoRewarded = 0;

        AdRequest request = new AdRequest.Builder().Build();

        this.rewardBasedVideo.LoadAd(request, AndroidRewardedAd);
    }

    /// <summary>
    /// Enabling Rewarded Ad on complete
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Convert.ToInt32 rounds to the nearest even value on a tie. For example, 1.5 becomes 2
        // and 2.5 also becomes 2.
        videoRewarded = Convert.ToInt32(args.Amount);
    }

    /// <summary>
    /// OnRewarded Ad failed handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RewardVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        LoadRewardedAd();
    }
    #endregion

    #region User Data
    /// <summary>
    /// Get User Data from Local storage
    /// </summary>
    void GetUserData()
    {
        string data = "{\"UserName\":\"Player (You)\",\"UserFBID\":\"0\",\"UserEmail\":\"\",\"UserBall\":\"0\"," +
            "\"OpenBalls\":\"0\",\"DailyRewarded\":\"01-01-2017 12:00\",\"Points\":\"0\"," +
            "\"Cash\":\"20000\",\"Winings\":\"0\",\"Played\":\"1\",\"BestRecord\":\"0\"}";
        // The default JSON is used only when no "userDataLocal" key has been saved yet.
        UserData = JsonUtility.FromJson<UserDataModel>(PlayerPrefs.GetString("userDataLocal", data));
                
        // Name and FBID are reset on every load, whatever the saved JSON held.
        UserData.UserName = "Player (You)";
        UserData.UserFBID = "0";

        // Without the logo object, the menu loads at once with no animation.
        if (GameObject.Find("LogoImage") != null)
            GameObject.Find("LogoImage").transform.DOMoveY(80, 0.75f).SetDelay(0.5f).OnComplete(() => SceneManager.LoadScene("MenuScene"));
        else
            SceneManager.LoadScene("MenuScene");

        //Get FBUser photo
        StartCoroutine(LoadUserImage(UserData.UserFBID, 
            (Sprite sprite) => {
                PlayerPhoto = sprite;
            }
        ));
    }

    /// <summary>
    /// Save all user data game model to Local Storage
    /// </summary>
    public void SaveUserData()
    {
        // Serializes all UserDataModel fields, overwriting the previous save.
        PlayerPrefs.SetString("userDataLocal", JsonUtility.ToJson(UserData));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Save game settings
    /// </summary>
    public void SaveSettings()
    {
        // Unlike SaveUserData, this does not call PlayerPrefs.Save. Unity writes the values on
        // quit or at the next Save.
        PlayerPrefs.SetFloat("MusicVolume", Music);
        PlayerPrefs.SetFloat("SoundsVolume", Sounds);
        PlayerPrefs.SetInt("HumanVoice", HumanVoice);
    }

    /// <summary>
    /// Download to Sprite image from Facebook
    /// </summary>
    /// <param name="fbid"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public IEnumerator LoadUserImage(string fbid, Action<Sprite> result)
    {
        using WWW www = new WWW("https://graph.facebook.com/" + fbid + "/picture?type=square&width=100&height=100");
        yield return www;

        // On error the callback is never invoked, so the caller keeps its previous sprite.
        if (www.error == null)
        {
            // LoadImageIntoTexture resizes and reformats the texture to match the downloaded
            // image, so it starts at 2x2. The pivot (0.5, 0.5) centers the sprite, e.g. a 100x100
            // image pivots at (50, 50).
            Texture2D texture = new Texture2D(2, 2, TextureFormat.DXT1, false);
            www.LoadImageIntoTexture(texture);

            result(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
    }
    #endregion
}
