/*
 * Runs the cover screen. Awake activates Google Play Games as the Social platform, and Init fills
 * the fame-level and mode labels from GameController.Data. StartGame records the chosen mode and
 * moves to the setup screen, and ShowLB signs the user in and opens the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoverController : MonoBehaviour
{
    private const string STR_FORMAT_FAME_LEVEL = "Fame LV.{0}";
    public Text txtFameLevel;
    public Text txtBossMode;    
    public Text txtNormalMode;


    private GameController mCtrlGame;

    /// <summary>
    /// Callback for Social.localUser.Authenticate; the leaderboard UI opens only after a successful
    /// sign-in.
    /// </summary>
    private void ProcessAuthenticate(bool success)
    {
        if (success == true)
        {
            Debug.Log("Authenticated, checking achievements");

            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    void Awake()
    {
        // The configuration must be initialised before Activate makes Play Games the platform
        // behind Social.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;

        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    // Use this for initialization
    void Start()
    {
        // GameController is expected on this same GameObject; Update and StartGame rely on it.
        mCtrlGame = GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mCtrlGame.GetCurrentScreen() != GameController.GameScreen.Cover) return;
    }

    public void Init()
    {
        if (GameController.Data.isCleared)
        {
            txtNormalMode.text = "Normal Mode";
        }
        else
        {
            txtNormalMode.text = "Touch to start";
        }

        // For level 3 the label reads Fame LV.3.
        txtFameLevel.text = string.Format(STR_FORMAT_FAME_LEVEL, GameController.Data.level);
        // The boss mode label is shown only once the game has been cleared.
        txtBossMode.gameObject.SetActive(GameController.Data.isCleared);
    }

    public void StartGame(int mode)
    {
        GameController.Data.gameMode = mode;
        mCtrlGame.ChangeScreen(GameController.GameScreen.Setup);

        SoundManager.getInstance().PlaySFX(15);
    }

    public void ShowLB()
    {
        Social.localUser.Authenticate(this.ProcessAuthenticate);
    }
}
