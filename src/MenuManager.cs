/*
 * Drives the menus and on-screen text from game events: score changes update the in-game label,
 * level-up and game-end events show their menus with record and progress text, and a rewarded-ad
 * prompt offers a continue until one ad has closed or paid out. PathController feeds progress
 * through UpdateSlider, and the values it stores later give the completion percentage. Other
 * scripts reach the single instance through the static Instance field. Handlers are added in
 * OnEnable and removed in OnDisable, so the static events hold no delegate to a disabled object.
 */
using System.Collections;
using DG.Tweening;
using DoozyUI;
using EasyMobile;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    [Header("In Game Panel")] public TextMeshProUGUI TextScore;

    public TextMeshProUGUI TextLevelFrom;

    public TextMeshProUGUI TextLevelTo;

    public Slider SliderLevel;

    [Header("GameOver Menu")] public TextMeshProUGUI TextPercentage;

    public TextMeshProUGUI TextBestScore;

    public GameObject SoundOffImage_GameOver;

    [Header("LevelUp Menu")] public TextMeshProUGUI TextLevelCompleted;

    public TextMeshProUGUI TextBestScore_LevelUp;

    public GameObject SoundOffImage_Levelup;

    [Header("Screenshot")] public string ScreenShotName;

    public string Message;

    [Header("Rewarded")] public UIButton WatchToContinueButton;

    public Image ImageWantToContinue;

    public float HowManySecondsToWaitForContinue;

    [SerializeField] private UIElement StartMenu;

    [SerializeField] private UIElement InGame;

    [SerializeField] private UIElement GameOverMenu;

    [SerializeField] private UIElement LevelUpMenu;

    /// <summary>
    /// Latest score from the score event, reused for the record texts and the best-score check at
    /// game end.
    /// </summary>
    private int Score;

    /// <summary>
    /// Kept from the last UpdateSlider call so the game-over menu can show a percentage after
    /// scrolling has stopped.
    /// </summary>
    private float valReached;

    private float finalVal;

    public bool isRewardedWatched;

    public static MenuManager Instance;

    private void Awake()
    {
        // A second copy destroys its own GameObject, but Destroy takes effect later, so the rest
        // of Awake still runs on it.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        TextScore.text = "0";
        isRewardedWatched = false;
    }

    private void Start()
    {
        TextLevelFrom.text = GameManager_EventMaster.Instance.PlayerData.LevelReached + string.Empty;
        // The addition runs before the concatenation, so LevelReached 6 shows 6 here and 7 on the
        // next label.
        TextLevelTo.text = GameManager_EventMaster.Instance.PlayerData.LevelReached + 1 + string.Empty;
        SliderLevel.value = 0;
        CheckAudio();
        // The result is ignored because PublishScore and PublishLevel check authenticated
        // themselves before reporting.
        Social.localUser.Authenticate(success => { });
    }

    /// <summary>
    /// Called on each scrolling frame with the distance travelled and the end distance, e.g. 38.4
    /// of 76.8 sets the slider to 0.5.
    /// </summary>
    public void UpdateSlider(float val, float finalVal)
    {
        valReached = val;
        this.finalVal = finalVal;
        SliderLevel.value = val / finalVal;
    }

    public void OpenInGameMenu()
    {
        if (StartMenu.isVisible)
            StartMenu.Hide(false);
    }

    void ButtonWatchToContinue_OnClick()
    {
        if (AdController.Instance.ShowRewarded())
        {
        }
    }

    public void ShareScreen()
    {
        StartCoroutine(_ShareScreenShot());
    }

    public void OpenLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ToggleAudio()
    {
        var soundEnabled = AudioManager.Instance.ToggleAudio();

        SoundOffImage_GameOver.SetActive(!soundEnabled);
        SoundOffImage_Levelup.SetActive(!soundEnabled);
    }

    void CheckAudio()
    {
        bool enabled = AudioManager.Instance.isSoundEnabled;
        SoundOffImage_GameOver.SetActive(!enabled);
        SoundOffImage_Levelup.SetActive(!enabled);
    }

    void PublishScore(int score)
    {
        // Checks if user is authenticated
        if (!Social.localUser.authenticated){return;}
        Social.ReportScore(score, "LEADERBOARD_HIGH_SCORE_ID", null);
    }
    
    
    void PublishLevel(int level)
    {
        // Checks if user is authenticated
        if (!Social.localUser.authenticated){return;}
        
        Social.ReportProgress("LEVEL_ACHIEVEMENT_ID", level, null);
    }
    


    /// <summary>
    /// Waiting for the end of the frame lets rendering finish before the screenshot is shared.
    /// </summary>
    private IEnumerator _ShareScreenShot()
    {
        yield return new WaitForEndOfFrame();
        Sharing.ShareScreenshot(ScreenShotName, Message);
    }

    /// <summary>
    /// The label uses LevelReached minus one, so LevelReached 6 reads Level 5 Completed, while
    /// LevelReached itself is sent as achievement progress.
    /// </summary>
    private void OnEvent_LevelUp(int newLevel)
    {
        LevelUpMenu.Show(false);

        TextBestScore_LevelUp.text = "New Record" + "\n" + Score;
        TextLevelCompleted.text = "Level " + (GameManager_EventMaster.Instance.PlayerData.LevelReached - 1) +
                                  " Completed";
        
        PublishLevel(GameManager_EventMaster.Instance.PlayerData.LevelReached);
    }

    /// <summary>
    /// The percentage is floored from the stored slider values, e.g. 50 of 76.8 is 65.1 and shows
    /// 65% Completed. Only a true result from User.SetBestScore reports the score to the
    /// leaderboard.
    /// </summary>
    private void OnEvent_GameEnded()
    {
        GameOverMenu.Show(false);
        TextPercentage.text = Mathf.FloorToInt(valReached / finalVal * 100) + "% Completed";

        if (User.SetBestScore(Score))
        {
            TextBestScore.text = "New Record" + "\n" + Score;
            PublishScore(Score);
        }
        else
        {
            TextBestScore.text = Score + string.Empty;
        }
    }

    private void OnEvent_PlayerScoreChanged(int score)
    {
        Score = score;
        TextScore.text = score + string.Empty;
    }

    /// <summary>
    /// Once a rewarded ad has closed or paid out, the prompt is not shown again by this instance.
    /// Otherwise the image scales up over 0.4 s, its fill drains to zero over
    /// HowManySecondsToWaitForContinue, and then it scales back to zero.
    /// </summary>
    private void On_Event_AwakeRewared()
    {
        if (isRewardedWatched)
        {
            return;
        }

        ImageWantToContinue.GetComponent<RectTransform>().DOScale(1, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ImageWantToContinue.DOFillAmount(0, HowManySecondsToWaitForContinue).OnComplete(() =>
                {
                    ImageWantToContinue.GetComponent<RectTransform>().DOScale(0, 0.4f)
                        .SetEase(Ease.OutBack);
                }
            );
        });
    }

    /// <summary>
    /// Zero scale hides the prompt at once, and the flag blocks it from showing again.
    /// </summary>
    private void OnRewardedClosed()
    {
        isRewardedWatched = true;
        ImageWantToContinue.GetComponent<RectTransform>().localScale = Vector3.zero;
    }

    /// <summary>
    /// Only this handler continues the game: it raises the continue event, which PathController and
    /// PlayerController use to reposition, and it hides the game-over menu.
    /// </summary>
    void OnRewardedRewarded()
    {
        isRewardedWatched = true;
        ImageWantToContinue.GetComponent<RectTransform>().localScale = Vector3.zero;
        GameManager_EventMaster.Instance.CallContinueGameEvent();
        GameOverMenu.Hide(false);
    }

    private void OnEnable()
    {
        GameManager_EventMaster.Event_PlayerScoreChanged += OnEvent_PlayerScoreChanged;
        GameManager_EventMaster.Event_LevelUp += OnEvent_LevelUp;
        GameManager_EventMaster.Event_GameEnded += OnEvent_GameEnded;
        GameManager_EventMaster.Event_AwakeRewared += On_Event_AwakeRewared;
        WatchToContinueButton.OnClick.AddListener(ButtonWatchToContinue_OnClick);
        // AdController.Instance must already exist when this object is enabled.
        AdController.Instance.OnRewardedClosed += OnRewardedClosed;
        AdController.Instance.OnRewardedRewarded += OnRewardedRewarded;
    }

    private void OnDisable()
    {
        GameManager_EventMaster.Event_PlayerScoreChanged -= OnEvent_PlayerScoreChanged;
        GameManager_EventMaster.Event_LevelUp -= OnEvent_LevelUp;
        GameManager_EventMaster.Event_GameEnded -= OnEvent_GameEnded;
        GameManager_EventMaster.Event_AwakeRewared -= On_Event_AwakeRewared;
        WatchToContinueButton.OnClick.RemoveListener(ButtonWatchToContinue_OnClick);
        AdController.Instance.OnRewardedClosed -= OnRewardedClosed;
        AdController.Instance.OnRewardedRewarded -= OnRewardedRewarded;
    }
}
