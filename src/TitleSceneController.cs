/*
 * Drives the title screen and holds several small UI behaviours. On the title screen, Awake
 * initialises the Core singleton and keeps the canvas Animator off. Start sets the greeting,
 * starts the canvas animation and a DOTween build-up of the house artwork after 0.4 s, may connect
 * to Google Play, and compares the app version with the newest one the version manager knows; that
 * manager also calls back when the value arrives. Button clicks, Escape and Return lead to scene
 * loads, windows or URLs through the Core managers, and "play" branches on the player name and the
 * Facebook and PlayFab login state. The other classes pick a CanvasScaler match mode from the
 * aspect ratio, close a dropdown on clicks outside its rect, toggle a panel on press, and keep a
 * coins panel and its double-money cooldown text in step with the coins manager.
 */
using DG.Tweening;
using Lean.Localization;
using MoreMountains.NiceVibrations;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using SA.Common.Pattern;
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

public class TitleSceneController : MonoBehaviour
{
    #region Public variables
    public Button changePlayerButton;
    public Button changeNameButton;
    public Button exitButton;
    public Button moreGamesButton;

    public GameObject winterEffect;
    public GameObject uiCanvas;

    //text ui
    public GameObject welcomeText;
    /// <summary>
    /// Instantiated from Resources on the first "credits" click and reused afterwards; Update
    /// checks it before reading it.
    /// </summary>
    GameObject creditsPanel;

    GameObject tmpWindow;

    //image for effect
    public Image home;
    public Image floor;
    public Image pillars;
    public Image roof;
    public Image makeover;
    public Image four;
    public Image[] bushAr;
    public Image[] flowerAr;
    #endregion

    #region Private variables
    //sequence
    Sequence tweenSequence;

    Animator uiAnimator;

    TitleCharacterController titleCharacter;

    /// <summary>
    /// Set when "play" opens the change-name window; the next UpdateText call consumes it once,
    /// presses play, and clears it.
    /// </summary>
    public bool autoPressStartIfChangeName;
    #endregion

    #region Static variables
    /// <summary>
    /// Static, so the Google Play connect runs at most once per app run even when the title scene
    /// reloads, and only from level 2 on.
    /// </summary>
    static bool hasCalledGoogleSignIn = false;
    #endregion

    #region Private static variables
    /// <summary>
    /// Static and set as soon as a newest version is known, so the comparison runs once per app run
    /// however often the event fires.
    /// </summary>
    static bool alreadyCheckedNewVersion;

    static Dictionary<string, int> myBadgeProgress;
    #endregion

    #region Private static delegates
    private static Action myOnFetchMyBadgesForUISuccess;
    private static Action<LoginResult> myOnLoginWithFbForBadgeProgressTestingSuccess;
    #endregion

    #region Main methods
    void Awake()
    {
        // Core is initialised here because OnEnable, which runs after Awake, already subscribes to
        // its version manager.
        Singleton<Core>.Instance.Init();

        uiAnimator = uiCanvas.GetComponent<Animator>();
        // Disabled so the canvas keeps its initial pose until StartUIAnimation enables it 0.4 s
        // after Start.
        uiAnimator.enabled = false;
    }

    private void OnEnable()
    {
        Singleton<Core>.Instance.versionManager.OnNewestVersionUpdated += CheckForNewVersion;
    }

    private void OnDisable()
    {
        // While Core reports quitting, the handler stays attached and Core is not touched.
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.versionManager.OnNewestVersionUpdated -= CheckForNewVersion;
    }

    void Start()
    {

        UpdateText();

        //anim 
        DOVirtual.DelayedCall(0.4f, StartUIAnimation);
        DOVirtual.DelayedCall(0.4f, StartTitleAnimation);

        if (!hasCalledGoogleSignIn && Singleton<Core>.Instance.expManager.GetLevel() >= 2)
        {
            SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
            hasCalledGoogleSignIn = true;
        }

        // Called directly in case the newest version is already known; otherwise the
        // OnNewestVersionUpdated subscription calls it later.
        CheckForNewVersion();
    }

    public void CheckForNewVersion()
    {
        if (alreadyCheckedNewVersion) return;

        if (!string.IsNullOrEmpty(Singleton<Core>.Instance.versionManager.newestVersion))
        {
            // The flag is set before parsing, so a parse failure still stops further checks;
            // System.Version throws on strings that are not dotted numbers.
            alreadyCheckedNewVersion = true;

            Version myVersion = new Version(Application.version);
            Version newestVersion = new Version(Singleton<Core>.Instance.versionManager.newestVersion);

            // Example: app 1.2.0 against newest 1.3.0 shows the newer-version window; 1.3.0
            // against 1.3.0 goes on to the saved-version check.
            if (myVersion < newestVersion)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Show new version available");
                }
				Singleton<Core>.Instance.windowManager.ShowWindow("Title/WNewerVersionAvailable");
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("This game is currently the newest version");
                }

                if (!string.IsNullOrEmpty(VersionManager.OnAppOpenedSavedGameVersion))
                {
                    Version gameVersionWhenGameOpened = new Version(VersionManager.OnAppOpenedSavedGameVersion);

                    // Example: save data from 1.1.0 opened by app 1.2.0 raises giveUpdateReward;
                    // clearing the saved version keeps later reads from seeing the older value.
                    if (gameVersionWhenGameOpened < myVersion)
                    {
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log(string.Format("Give reward for updating the game! Save data version: {0} current version: {1}", VersionManager.OnAppOpenedSavedGameVersion, Application.version));
                        }
                        VersionManager.OnAppOpenedSavedGameVersion = null;
                        VersionManager.giveUpdateReward = true;
                    }
                }
            }
        }
    }

    //anim
    void StartUIAnimation()
    {
        uiAnimator.enabled = true;
        uiAnimator.Play("UI Animation");
    }

    void StartTitleAnimation()
    {
        // Timeline from the start: floor fades in over 0–1.0 s, pillars drop 1.0–1.5 s, roof drops
        // 1.5–2.0 s, home drops 2.0–2.5 s and tilts 2.5–2.9 s. The delayed scale calls at 1.2 s
        // and 1.9 s overlap the pillar and roof drops.
        tweenSequence = DOTween.Sequence();
        tweenSequence.Append(floor.DOColor(new Color(1f, 1f, 1f, 1f), 1f));
        // The true argument snaps the position to whole units.
        tweenSequence.Append(pillars.transform.DOLocalMoveY(-382, 0.5f, true).SetEase(Ease.InExpo)); ;
        DOVirtual.DelayedCall(1.2f, () => { pillars.transform.DOScaleY(1f, .4f).SetEase(Ease.OutBounce); });
        tweenSequence.Append(roof.transform.DOLocalMoveY(-192, 0.5f).SetEase(Ease.InExpo));
        DOVirtual.DelayedCall(1.9f, () => { roof.transform.DOScaleX(1, 0.4f).SetEase(Ease.OutBounce); });
        
        tweenSequence.Append(home.transform.DOLocalMoveY(-360, 0.5f, true).SetEase(Ease.OutBounce));
        tweenSequence.Append(home.transform.DORotate(new Vector3(0f, 0f, -12), 0.4f).SetEase(Ease.OutBounce, 1.7f, -1f));
        tweenSequence.OnComplete(ShowTitleElement);

        DOVirtual.DelayedCall(2.8f, ShowTitleElement);
    }

    void ShowTitleElement()
    {
        float scaleX = 0;
        // Reads indices 0 to 4, so bushAr and flowerAr each need at least five entries. Odd
        // indices get X scale -1 to mirror the sprite; for example i = 3 gives -1 with delays of
        // 1.05 s for the bush and 1.55 s for the flower.
        for (int i = 0; i < 5; i++)
        {
            if (i % 2 != 0)
                scaleX = -1;
            else
                scaleX = 1;
            bushAr[i].transform.DOScaleX(scaleX, 1f).SetEase(Ease.OutBack).SetDelay(i * 0.35f);
            bushAr[i].transform.DOScaleY(1, 1f).SetEase(Ease.OutBack).SetDelay(i * 0.35f);

            flowerAr[i].transform.DOScaleX(scaleX, 1f).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.35f);
            flowerAr[i].transform.DOScaleY(1, 1f).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.35f);

        }

        // These steps are appended to the same sequence after its earlier steps.
        tweenSequence.Append(makeover.transform.DOScaleY(1, 0.4f));
        tweenSequence.Append(home.transform.DOLocalMoveY(-300, 0.45f));
        tweenSequence.Append(home.transform.DORotate(new Vector3(0f, 0f, -15), 0.35f));
        // These timers count from this call: home settles to -310 from 0.4 s, swings to 5 degrees,
        // then back to 0 degrees from 0.8 s, while "four" fades in from 0.3 s.
        DOVirtual.DelayedCall(0.4f, () => { home.transform.DOLocalMoveY(-310, 0.45f); });
        DOVirtual.DelayedCall(0.4f, () => { home.transform.DORotate(new Vector3(0f, 0f,5), 0.45f); });
        DOVirtual.DelayedCall(0.3f, () => { four.DOColor(new Color(1f, 1f, 1f, 1f), 1.05f); });
        DOVirtual.DelayedCall(0.8f, () => { home.transform.DORotate(new Vector3(0f, 0f, 0f), 0.45f); });
    }

    public void UpdateText()
    {
        // The greeting is the localised "hello" text, a comma, the player name or the literal
        // "Guest", then "!".
        string s = LeanLocalization.GetTranslationText("hello") + ", ";
        // With no name, both change buttons are hidden because changing a name or player requires
        // an existing one.
        if (SaveManager.playerData.playerName == null)
        {
            s += "Guest";
            changePlayerButton.gameObject.SetActive(false);
            changeNameButton.gameObject.SetActive(false);
        }
        else
        {
            s += SaveManager.playerData.playerName;
            changePlayerButton.gameObject.SetActive(true);
            changeNameButton.gameObject.SetActive(true);
        }
        welcomeText.GetComponent<TMPro.TextMeshProUGUI>().SetText(s + "!");

        // Also runs as the WChangeName handler; when "play" opened that window, saving the name
        // continues straight into play.
        if (autoPressStartIfChangeName)
        {
            OnButtonClicked("play");
        }
        autoPressStartIfChangeName = false;
    }

    //button
    public void OnButtonClicked(string btnName)
    {
        // The click sound plays for every button name, including names the switch does not handle.
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "play":
                if (SaveManager.playerData.playerName != null)
                {
                    // Loads the first scene whose gating dialogue has not yet been shown, in this
                    // order: the hidden-object tutorial, the opening, the decor tutorial, and
                    // otherwise home. For example, a player past the hidden-object tutorial who
                    // has not seen the opening goes to OpeningScene.
                    Action normalLoadAction = () =>
                            {
                                if (!Singleton<Core>.Instance.dialogueManager.IsDialogueShown(DialogueID.HOG_Tutorial_1))
                                {
                                    Singleton<Core>.Instance.LoadScene(SceneID.HiddenObjectScene);
                                }
                                else if (!Singleton<Core>.Instance.dialogueManager.IsDialogueShown(DialogueID.Game_Opening))
                                {
                                    Singleton<Core>.Instance.LoadScene(SceneID.OpeningScene);
                                }
                                else if (!Singleton<Core>.Instance.dialogueManager.IsDialogueShown(DialogueID.Decor_Tutorial_1))
                                {
                                    Singleton<Core>.Instance.LoadScene(SceneID.LevelSelectScene);
                                }
                                else
                                {
                                    Singleton<Core>.Instance.LoadScene(SceneID.HomeScene);
                                }
                            };

                    // When Facebook is logged in but PlayFab is not, PlayFab login runs first. The
                    // first, second and fourth callbacks continue loading, the third does not
                    // load, and on error Facebook is logged out and loading continues.
                    if (Singleton<Core>.Instance.facebookManager.IsLoggedIn && !PlayfabManager.IsLoggedIn)
                    {
                        Singleton<Core>.Instance.playfabManager.LoginWithCloudChecking((loginResult => { normalLoadAction.Invoke(); }),
                            (loginResult => { normalLoadAction.Invoke(); }),
                            (loginResult => { }),
                            (loginResult => { normalLoadAction.Invoke(); }),
                            (error => {
                                Singleton<Core>.Instance.facebookManager.Logout();
                                normalLoadAction.Invoke();
                            }));
                    }
                    else
                    {
                        normalLoadAction.Invoke();
                    }
                }
                else
                {
                    // With no name, players without Facebook are asked to connect. Players with
                    // Facebook get the name window, wired back to UpdateText and armed to
                    // auto-start.
                    if (!Singleton<Core>.Instance.facebookManager.IsLoggedIn)
                    {
                        Singleton<Core>.Instance.windowManager.ShowWindow("Title/WAskConnectFB");
                    }
                    else
                    {
                        tmpWindow = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WChangeName");
                        tmpWindow.GetComponent<WChangeName>().OnChangeNameHandler = UpdateText;
                        autoPressStartIfChangeName = true;
                    }

                    // First-interaction tracking runs on both branches once no name exists.
                    Singleton<Core>.Instance.analyticsManager.TrackFirstInteraction();
                }

                break;

            case "moregames":
                Application.OpenURL("market://details?id=com.example.homedesigner");
                break;

            case "credits":

                // A destroyed Unity object also tests false, so the panel is rebuilt if it was
                // destroyed.
                if (!creditsPanel)
                {
                    // Parented under the UI canvas with worldPositionStays false, so it takes the
                    // canvas layout.
                    creditsPanel = Instantiate(Resources.Load("TitleScene/Credits Panel"), uiCanvas.transform, false) as GameObject;
                }

                creditsPanel.GetComponent<CreditsController>().Show();
                break;
            case "exit":
                Singleton<Core>.Instance.windowManager.ShowWindow("Title/WConfirmExit");
                break;
            case "help":
                Application.OpenURL("http://www.studio.example/hm4faq");
                break;
            case "fb":
                Application.OpenURL("http://bit.ly/hm4_FBpage");
                break;


            case "changeName":

                if (!string.IsNullOrEmpty(SaveManager.playerData.playerName))
                {
                    tmpWindow = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WChangeName");
                    tmpWindow.GetComponent<WChangeName>().OnChangeNameHandler = UpdateText;
                }
                break;

            case "changePlayer":
                if (SaveManager.playerData.playerName == null) return;

                // While Facebook is logged in, switching player is refused with an info message;
                // otherwise a warning window opens that refreshes the greeting through UpdateText.
                if (Singleton<Core>.Instance.facebookManager.IsLoggedIn)
				{
                    var msg = LeanLocalization.GetTranslationText("change_player_when_logged_in_warning");
                    var title = LeanLocalization.GetTranslationText("info");
                    Singleton<Core>.Instance.windowManager.ShowInfo(msg, title);
				}
				else
				{
					tmpWindow = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WNewPlayerWarning");
					tmpWindow.GetComponent<WNewPlayerWarning>().OnChangeNameHandler = UpdateText;
				}
                break;

            case "settings":
                Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WSettings");
                break;
        }
    }

    void Update()
    {
        // While Core blocks input, neither Escape nor Return is handled.
        if (Singleton<Core>.Instance.blockInput) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape acts only when no window is open: it hides the credits if they are showing,
            // or else asks to confirm exit.
            if (Singleton<Core>.Instance.windowManager.currentActiveWindow == null)
            {
                if (creditsPanel && creditsPanel.GetComponent<CreditsController>().isShowing)
                {
                    creditsPanel.GetComponent<CreditsController>().Hide();
                }
                else
                {
                    Singleton<Core>.Instance.windowManager.ShowWindow("Title/WConfirmExit");
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            // Return submits the name by broadcasting CompleteEnterName to the active window, but
            // only when that window's GameObject is named WChangeName.
            if (Singleton<Core>.Instance.windowManager.currentActiveWindow != null && Singleton<Core>.Instance.windowManager.currentActiveWindow.name == "WChangeName")
            {
                Singleton<Core>.Instance.windowManager.currentActiveWindow.BroadcastMessage("CompleteEnterName");
            }
        }
    }
}
public class AutoHideDropdownIfClickOutside : MonoBehaviour
{
    public TMPro.TMP_Dropdown dropdown;

    void Update()
    {
        // While the left button is held with the pointer outside this object's rect, judged
        // through Camera.main, the dropdown is hidden on every frame.
        if (Input.GetMouseButton(0)
            && gameObject.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), Input.mousePosition, Camera.main)
            )
        {
            dropdown.Hide();
        }
    }
}
#endregion

/// <summary>
/// A common utility script to be put on background that should match the resolution of the screen.
/// This helps prevent other image layers inside the background prefab from disappearing.
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.CanvasScaler))]
public class CanvasMatchScreen : MonoBehaviour 
{
    public bool invert = false;

    void Start () 
    {
        // Example: 2340×1080 gives 2.17, above the threshold, so height is matched (1); 1024×768
        // gives 1.33, so width is matched (0). Setting invert swaps the two.
        float ratio = ((float)Screen.width) / Screen.height;

        if(ratio > 1.7066667f)
        {
            GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = invert ? 0 : 1; //Match Height
        }
        else
        {
            GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = invert ? 1 : 0; //Match Width
        }
    }

    public void UpdateCanvas() {
        // Runs Start again to recompute the match after the screen size changes.
        Start();
    }
}
[RequireComponent(typeof(PressGesture), typeof(PanelController))]
/// <summary>
/// This panel can be toggled in and out when the player click on the panel.
/// This allow the panel to be only partially shown to not blocking the gameplay area.
/// Works well for info dialog.
/// </summary>
public class ClickToToggleInOut : MonoBehaviour
{
    PanelController pc;
    /// <summary>
    /// Starts true, so the first press tweens the panel in; each press then flips it, whatever the
    /// tween's state.
    /// </summary>
    public bool isOutside = true;

    void Start()
    {
        pc = GetComponent<PanelController>();
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means a disabled panel ignores
        // presses and re-enabling never adds the handler twice.
        GetComponent<PressGesture>().Pressed += OnTouch;
    }

    void OnDisable()
    {
        GetComponent<PressGesture>().Pressed -= OnTouch;
    }

    public void OnTouch(object sender, System.EventArgs e)
    {
        if (isOutside)
        {
            pc.TweenIn();
        }
        else
        {
            pc.TweenOut();
        }

        isOutside = !isOutside;
    }
}
public class CoinsPanelController : GlobalPanelController
{
    TMPro.TextMeshProUGUI cooldownText;
    public bool isShowingCooldown;

    #region Start Life Cycle
    public override void OnEnable()
    {
        if (isShowingCooldown)
        {
            // Looked up only when the cooldown is shown; UpdateCooldownText depends on this
            // reference.
            cooldownText = transform.Find("Cooldown Text").GetComponent<TMPro.TextMeshProUGUI>();
        }

        Singleton<Core>.Instance.coinsManager.OnDisplayUpdated += OnDisplayUpdatedHandler;
        base.OnEnable();
    }

    public void OnDisable()
    {
        if (Core.isQuitting)
        {
            return;
        }

        Singleton<Core>.Instance.coinsManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;
        // After this panel unsubscribes, the event is raised once so any remaining subscribers
        // refresh their displays.
        if (Singleton<Core>.Instance.coinsManager.OnDisplayUpdated != null)
        {
            Singleton<Core>.Instance.coinsManager.OnDisplayUpdated();
        }
    }

    void OnDisplayUpdatedHandler()
    {
        // Jumps the display to the actual total and then runs the completion step, instead of
        // animating toward the total.
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }

    public override void Start()
    {
        base.Start();
        OnCompleteUpdateValue();

        if (isShowingCooldown)
        {
            // Refreshes the cooldown text right away and then every second while the component is
            // active.
            InvokeRepeating("UpdateCooldownText", 0, 1);
        }
    }
    #endregion

    void UpdateCooldownText()
    {
        // While the double-money booster is active, shows "2x " followed by the remaining
        // cooldown; otherwise the text is hidden.
        if (Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMoney))
        {
            cooldownText.gameObject.SetActive(true);
            cooldownText.text = "2x " + Singleton<Core>.Instance.cooldownManager.GetCooldownString(CooldownID.DoubleMoney, true);
        }
        else
        {
            cooldownText.gameObject.SetActive(false);
        }
    }

    public void OnTappedAdd()
    {
        Singleton<Core>.Instance.coinsManager.ShowBuyShop(1f);
    }
}
