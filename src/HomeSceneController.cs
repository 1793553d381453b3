using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Com.Fenvovia.Templates.Common.Popup;

using DG.Tweening;
using Facebook.Unity;
using Google2u;

using Lean.Localization;

using PlayFab.ClientModels;

using SA.Common.Models;

using SimpleJSON;

using TMPro;

using FendaNix.Toolkit;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using AssetPackage;
using PlayFab;
using System.Text.RegularExpressions;
using Windows.AllScene;
using SA.Common.Pattern;

public enum EquipAttachmentSlot { LeftHand, RightHand };

public class HomeSceneController : MonoBehaviour
{
    public Sprite[] homeSceneSprites;
    [HideInInspector]
    public Dictionary<string, Sprite> homeSceneAtlas;
    public GameObject mainUITopPanel, mainUILeftPanel, mainUIBottomPanel, visitUIBottomPanel, decorateTopPanel, decorateUIPanel;
    public PanelController observePanel;
    public ScrollRect decorListScroller;
    public DecorShopManager decorShopManager;
    public DecorItemsController decorItemsController;
    [HideInInspector]
    public EmmaCharacterController emmaController;

    [HideInInspector]
    public CatCharacterController catController;
    public TextMeshProUGUI txtPlayerName, txtFacebookName;
    public Button btnFacebook;
    public Image imgDisplayPic;
    public GameObject socialTopPanel;
    public List<TextMeshProUGUI> blueprintTexts;
    public GameObject blueprintPanel, topRightButtonPanel, panelWishlist, butSendEnergy, butSendMagnifier, leaderboardsButton;
    public IAPTreatButtonController iapTreatBtnController;
    public float idleTime;
    public GameObject eventDecorItems;

    bool observing;
    WSocial wSocial;
    string visitingPlayersFbId = string.Empty;
    string visitingPlayersPlayfabId = string.Empty;

    [HideInInspector]
    public GlobalPanelController globalPanelController;

    string fbName;
    Sprite blankDisplayPicture, displayPicture;

    Dictionary<int, Image> visitingPlayersWishlist;

    UnityEngine.Events.UnityAction sendEnergyAction;

    UnityEngine.Events.UnityAction sendMagnifierAction;

    bool shouldBlackBGProceed;
    Image visitingBlackscreen;

    [HideInInspector]
    public GameObject coinsPanel;

    [HideInInspector]
    public GameObject gemsPanel;

    public TextMeshProUGUI[] materialTexts;

    public TextMeshProUGUI vipButtonText;

    void Awake()
    {
        homeSceneAtlas = new Dictionary<string, Sprite>();
        for (int i = 0; i < homeSceneSprites.Length; i++)
        {
            homeSceneAtlas.Add(homeSceneSprites[i].name, homeSceneSprites[i]);
        }
        Array.Clear(homeSceneSprites, 0, homeSceneSprites.Length);

        //coins and gems is stored here to save some performance because gameobject.Find() is slow
        coinsPanel = decorateTopPanel.transform.Find("Coins Panel").gameObject;
        gemsPanel = decorateTopPanel.transform.Find("Gems Panel").gameObject;

        blankDisplayPicture = imgDisplayPic.sprite;
    }

    // Use this for initialization
    void Start()
    {
        txtPlayerName.text = SaveManager.playerData.playerName;
        FBNameUpdated(Core.Instance.facebookManager.FbName);
        FBPictureUpdated(Core.Instance.facebookManager.displayPicSprite);
        {
            CreateEmma();
            if (SaveManager.playerData.catOwned)
            {
                if (!catController)
                {
                    catController = CreateCat();
                }
                catController.RenderCostumeWithData(SaveManager.playerData.catCostumeLevel);
            }
        }
        InvokeRepeating("UpdatePerSec", 1.0f, 1.0f);

        decorItemsController.RenderDecorItemsWithData(Core.Instance.decorManager.GetVariants());

        UpdatePendingBlueprintsDisplay();

        visitingPlayersWishlist = new Dictionary<int, Image>();
        for (int i = 0; i < panelWishlist.transform.childCount; i++)
        {
            Transform child = panelWishlist.transform.GetChild(i);
            Transform item = child.Find("item");
            if (item != null)
            {
                Image img = item.GetComponent<Image>();
                if (img != null)
                {
                    visitingPlayersWishlist[i] = img;
                }
                else
                {
                    Debug.LogWarning("Setting Reference to wishlist items images. PanelWishlish child " + i + ".item does not have an Image component");
                }
            }
            else
            {
                Debug.LogWarning("Setting Reference to wishlist items images. PanelWishlish child " + i + " does not have a child named 'item'");
            }
        }

        //Decore active seasonal decor
        if (!string.IsNullOrEmpty(Core.Instance.seasonalManager.currentSeasonalID) && Core.Instance.seasonalManager.currentSeasonalID.Equals("Christmas"))
        {
            CheckForChristmasTemporaryDecor();
        }
        else if (SeasonalManager.showDecorImmediately && SeasonalDailyTaskItemController.justClaimed)
        {
            SeasonalEventDecorPopUp();
        }
        else if (SeasonalManager.dressUpEmmaImmediately && SeasonalDailyTaskItemController.justClaimed)
        {
            int outfitID = Enum.GetNames(typeof(EmmaOutfitID)).Length - 1;
            EmmaOutfitID emmaOutfitId = (EmmaOutfitID)outfitID;
            emmaController.ChangeCostume(emmaOutfitId);
            SaveManager.playerData.emmaCurrentOutfit = emmaOutfitId;
            SaveManager.SaveGame();
        }

        UpdateVipLogo();

        UpdateMaterialPanel();

        IAPTreatButtonController.CheckReceivedItemsInBackground();

        Core.Instance.dialogueManager.CheckForAvailableTutorial();
#if UNITY_ANDROID
        popUpCor = StartCoroutine(CheckForPopUp());
#endif
    }

    public IEnumerator CheckForPopUp()
    {
        while (Core.Instance.dialogueManager.IsShowing)
        {
            yield return 0;
        }

        Core.Instance.versionManager.CheckForUpdateReward();

        while (Core.Instance.windowManager.currentActiveWindow && Core.Instance.windowManager.currentActiveWindow.name != string.Empty)
        {
            yield return 0;
        }

        Core.Instance.seasonalManager.CheckForAnnouncement();

        if (SaveManager.playerData.pendingIAPs.Count > 0)
        {
            for (var j = SaveManager.playerData.pendingIAPs.Count - 1; j >= 0; j--)
            {
                var item = IAPData.Instance.Rows.Find((data => data._ProductID == SaveManager.playerData.pendingIAPs[j].id));
                if (item == null && WShop.eventIAP.ContainsKey(Core.Instance.seasonalManager.currentSeasonalID))
                {
                    item = WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID].Find((data => data._ProductID == SaveManager.playerData.pendingIAPs[j].id));
                }

                if (item == null)
                {
                    item = WShop.promoIAP.Find((data => data._ProductID == SaveManager.playerData.pendingIAPs[j].id));
                }

                if (item != null)
                {
                    var rewards = new List<RegularData>();
                    for (var i = 0; i < item._Info.Count; i++)
                    {
                        rewards.AddRange(Utilities.ParseRegular(item._Info[i], ParseRegularFormat.NormalWithAmountPlus));
                    }

                    if (item._Bonus > 0)
                    {
                        for (var i = 0; i < rewards.Count; i++)
                        {
                            rewards[i] = new RegularData
                            {
                                type = rewards[i].type,
                                amount = Mathf.FloorToInt(rewards[i].amount + rewards[i].amount * item._Bonus),
                                name = rewards[i].name,
                                texture = rewards[i].texture
                            };
                        }
                    }

                    Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData
                    {
                        title = "Already Purchased",
                        infoDescription = "You've already bought this item, but you never received it. So here the item is! Sorry for the incovenience",
                        productID = item._ProductID,
                        imgTextureName = item._ProductID,
                        itemName = item._Name,
                        rewards = rewards
                    });

                    Core.Instance.vipRewardManager.AddTotalSpending(item._Price);
                }
            }
        }
    }

    public void CheckForChristmasTemporaryDecor()
    {
        Transform seasonalDecoritems = eventDecorItems.transform;
        GameObject garland = seasonalDecoritems.Find("Christmas Garland").gameObject;
        GameObject joy = seasonalDecoritems.Find("Christmas Joy").gameObject;
        GameObject pillow = seasonalDecoritems.Find("Christmas Pillow").gameObject;
        GameObject snowman = seasonalDecoritems.Find("Christmas Snowman").gameObject;
        GameObject tree = seasonalDecoritems.Find("Christmas Tree").gameObject;

        if (SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed && SeasonalManager.showDecorImmediately && SeasonalDailyTaskItemController.justClaimed)
        {
            SeasonalEventDecorPopUp();
            garland.SetActive(true);
            joy.SetActive(true);
            pillow.SetActive(true);
            snowman.SetActive(true);
            tree.SetActive(true);
        }
        else if (Core.Instance.seasonalDailyTaskManager.isActive && SeasonalManager.isUsingTemporaryDecor)
        {
            int count = SaveManager.playerData.seasonalItemCount;
            if (count == 1)
            {
                garland.SetActive(true);
                if (SeasonalDailyTaskItemController.justClaimed)
                {
                    float delayTimer = 0f;
                    foreach (Transform child in garland.transform)
                    {
                        SpriteRenderer childSRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        childSRenderer.DOFade(0, .7f).From().SetDelay(delayTimer);
                        child.DOMoveY(child.position.y + 0.5f, .7f).From().SetEase(Ease.OutBack).SetDelay(delayTimer);
                        delayTimer += 1f / garland.transform.childCount;
                    }

                    SeasonalDailyTaskItemController.justClaimed = false;
                }
            }
            else if (count == 2)
            {
                garland.SetActive(true);
                joy.SetActive(true);
                if (SeasonalDailyTaskItemController.justClaimed)
                {
                    float delayTimer = 0f;
                    foreach (Transform child in joy.transform)
                    {
                        SpriteRenderer childSRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        childSRenderer.DOFade(0, 1.2f).From().SetDelay(delayTimer);
                        child.DOMoveY(child.position.y + 0.5f, 1.2f).From().SetEase(Ease.OutBack).SetDelay(delayTimer);
                        delayTimer += 1f / joy.transform.childCount;
                    }

                    SeasonalDailyTaskItemController.justClaimed = false;
                }
            }
            else if (count == 3)
            {
                garland.SetActive(true);
                joy.SetActive(true);
                pillow.SetActive(true);
                if (SeasonalDailyTaskItemController.justClaimed)
                {
                    float delayTimer = 0f;
                    foreach (Transform child in pillow.transform)
                    {
                        SpriteRenderer childSRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        childSRenderer.DOFade(0, 1.2f).From().SetDelay(delayTimer);
                        child.DOMoveY(child.position.y + 0.5f, 1.2f).From().SetEase(Ease.OutBack).SetDelay(delayTimer);
                        delayTimer += 1f / pillow.transform.childCount;
                    }

                    SeasonalDailyTaskItemController.justClaimed = false;
                }
            }
            else if (count == 4)
            {
                garland.SetActive(true);
                joy.SetActive(true);
                pillow.SetActive(true);
                snowman.SetActive(true);
                if (SeasonalDailyTaskItemController.justClaimed)
                {
                    float delayTimer = 0f;
                    foreach (Transform child in snowman.transform)
                    {
                        SpriteRenderer childSRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        childSRenderer.DOFade(0, 1.2f).From().SetDelay(delayTimer);
                        child.DOMoveY(child.position.y + 0.5f, 1.2f).From().SetEase(Ease.OutBack).SetDelay(delayTimer);
                        delayTimer += 1f / snowman.transform.childCount;
                    }

                    SeasonalDailyTaskItemController.justClaimed = false;
                }
            }
            else if (count > 4)
            {
                garland.SetActive(true);
                joy.SetActive(true);
                pillow.SetActive(true);
                snowman.SetActive(true);
                tree.SetActive(true);
                if (SeasonalDailyTaskItemController.justClaimed)
                {
                    float delayTimer = 0f;
                    foreach (Transform child in tree.transform)
                    {
                        SpriteRenderer childSRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        childSRenderer.DOFade(0, 1.2f).From().SetDelay(delayTimer);
                        child.DOMoveY(child.position.y + 0.5f, 1.2f).From().SetEase(Ease.OutBack).SetDelay(delayTimer);
                        delayTimer += 1f / tree.transform.childCount;
                    }

                    SeasonalDailyTaskItemController.justClaimed = false;
                }
            }
        }
    }

    public void SeasonalEventDecorPopUp()
    {
        decorItemsController.ChangeDecor(Core.Instance.seasonalManager.seasonalDecorSelectionIndex, Core.Instance.seasonalManager.seasonalDecorOptionsSelectionIndex);
        Core.Instance.decorManager.Use(Core.Instance.seasonalManager.seasonalDecorSelectionIndex, Core.Instance.seasonalManager.seasonalDecorOptionsSelectionIndex);

        SeasonalDailyTaskItemController.justClaimed = false;

        DOVirtual.DelayedCall(0.5f, ()=> {
            Transform itemContainerChild;
            int childCount = decorItemsController.decorItemContainers[Core.Instance.seasonalManager.seasonalDecorSelectionIndex].transform.childCount;
            float delayTimer = 0;

            for (int i = 0; i < Mathf.Max(1, childCount); i++)
            {
                if (childCount <= 0)
                {
                    itemContainerChild = decorItemsController.decorItemContainers[Core.Instance.seasonalManager.seasonalDecorSelectionIndex].transform;
                }
                else {
                    itemContainerChild = decorItemsController.decorItemContainers[Core.Instance.seasonalManager.seasonalDecorSelectionIndex].transform.GetChild(i);
                }

                SpriteRenderer childSRenderer = itemContainerChild.GetComponent<SpriteRenderer>();
                childSRenderer.DOFade(0, 0.7f).From().SetDelay(delayTimer);
                itemContainerChild.DOMoveY(itemContainerChild.position.y + 0.5f, 0.7f).From().SetEase(Ease.OutBack).SetDelay(delayTimer);
                delayTimer += 1f / childCount;
            }
        });
    }

    Coroutine popUpCor;
    public void RemovePopUpCor()
    {
        if(popUpCor != null)
        StopCoroutine(popUpCor);
    }

    public CatCharacterController CreateCat()
    {
        CatCharacterController newCatController = Instantiate(Resources.Load<GameObject>("HomeScene/Cat Character")).GetComponent<CatCharacterController>();
        if (emmaController != null)
        {
            emmaController.SetCatDependencies(newCatController);
            newCatController.standPointContainer = GameObject.FindWithTag("StandPoints");
        }
        newCatController.homeSceneController = this;
        newCatController.InitStandPoints();
        newCatController.afterCatEatAction = () =>
        {
            decorItemsController.EmptyCatFood();
        };

        return newCatController;
    }

    public static bool showMainMenu = false; //for use in main menu visiting

    public bool IsCatVisible()
    {
        return catController != null && catController.isActiveAndEnabled;
    }

    public bool IsEmmaVisible()
    {
        return emmaController != null && emmaController.isActiveAndEnabled;
    }

    public EmmaCharacterController CreateEmma()
    {
        string prefabName = "Emma Character";
        emmaController = Instantiate(Resources.Load<GameObject>(string.Format("HomeScene/{0}", prefabName))).GetComponent<EmmaCharacterController>();
        emmaController.standPointContainer = GameObject.FindWithTag("StandPoints");
        emmaController.decorItemsController = decorItemsController;
        emmaController.InitStandPoints();

        emmaController.ChangeCostume(SaveManager.playerData.emmaCurrentOutfit);
        return emmaController;
    }

    void UpdatePerSec()
    {
        idleTime += 1;
    }

    void Update()
    {
        if (!Core.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && Core.Instance.windowManager.currentActiveWindow == null)
        {
            if (visitingBlackscreen != null)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("visiting is in progress, Escape key is being ignored");
                }
                // disable back button if it is in transition between visiting and returning home
            }
            else if (!string.IsNullOrEmpty(visitingPlayersPlayfabId))
            {
                GoHome();
            }
            else if (decorShopManager.decorateOptionsPanel.activeSelf)
            {
                decorShopManager.CloseOptionsPanel();
            }
            else if (decorateUIPanel.activeSelf)
            {
                HideMainUIBottomPanel();
            }
            else
            {
                RemovePopUpCor();
                Core.Instance.LoadScene(SceneID.TitleScene);
            }
        }
    }

    void OnEnable()
    {
        Core.Instance.facebookManager.LoggedOut += FBLoggedOut;
        Core.Instance.facebookManager.PictureUpdated += FBPictureUpdated;
        Core.Instance.facebookManager.FacebookNameUpdated += FBNameUpdated;
        Core.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
        Core.Instance.decorManager.DecorBlueprintChanged += UpdatePendingBlueprintsDisplay;
        Core.Instance.storageManager.StorageItemCountChanged += OnStorageItemCountChanged;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased += UpdateVipLogo;

        Core.Instance.dialogueManager.OnDialogueStart += OnDialogueStart;
        Core.Instance.dialogueManager.OnDialogueEnd += OnDialogueEnd;
    }

    void OnDisable()
    {
        if (Core.isQuitting) { return; }
        Core.Instance.facebookManager.LoggedOut -= FBLoggedOut;
        Core.Instance.facebookManager.PictureUpdated -= FBPictureUpdated;
        Core.Instance.facebookManager.FacebookNameUpdated -= FBNameUpdated;
        Core.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
        Core.Instance.decorManager.DecorBlueprintChanged -= UpdatePendingBlueprintsDisplay;
        Core.Instance.storageManager.StorageItemCountChanged -= OnStorageItemCountChanged;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased -= UpdateVipLogo;

        Core.Instance.dialogueManager.OnDialogueStart -= OnDialogueStart;
        Core.Instance.dialogueManager.OnDialogueEnd -= OnDialogueEnd;
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        idleTime = 0;

        switch (btnName)
        {
            //MainUIBottomPanel
            case "map":
                RemovePopUpCor();
                Core.Instance.LoadScene(SceneID.LevelSelectScene);
                break;
            case "decorate":
                decorateUIPanel.GetComponent<PanelController>().TweenIn();
                decorShopManager.UpdateDecorateButtonSprites();
                decorateTopPanel.GetComponent<PanelController>().TweenIn();
                Core.Instance.coinsManager.SetPanel(coinsPanel, relocate: false);
                Core.Instance.gemsManager.SetPanel(gemsPanel, relocate: false);
                Core.Instance.socialEnergyManager.SetPanelToNull(false);

                mainUIBottomPanel.GetComponent<PanelController>().TweenOut();
                mainUILeftPanel.GetComponent<PanelController>().TweenOut();
                mainUITopPanel.GetComponent<PanelController>().TweenOut();

                if (emmaController)
                {
                    emmaController.FadeSkeletons(0);
                }
                if (IsCatVisible())
                {
                    catController.FadeSkeletons(0);
                }

                Core.Instance.dialogueManager.DialogueEvent.Invoke("clicked_decor");

                if (Core.Instance.dialogueManager.currentDialogueId == (int)DialogueID.Decor_Tutorial_1)
                {
                    decorListScroller.horizontal = false;
                }
                else
                {
                    decorListScroller.horizontal = true;
                }
                break;
            case "back":
                HideMainUIBottomPanel();
                break;
            //MainUILeftPanel
            case "settings":
                Core.Instance.windowManager.ShowWindow("AllScene/WSettings");
                break;
            case "observe":
                mainUILeftPanel.GetComponent<PanelController>().TweenOut();
                mainUIBottomPanel.GetComponent<PanelController>().TweenOut();
                mainUITopPanel.GetComponent<PanelController>().TweenOut();
                observePanel.TweenIn();
                observing = true;
                Core.Instance.decorManager.TriggerObserverUsed();
                break;
            case "costume":
                Core.Instance.windowManager.ShowWindow("Home/WDressUp");
                break;
            case "screenshot":
#if UNITY_ANDROID
                if (Application.platform == RuntimePlatform.Android && !AndroidPermissionsManager.IsPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE"))
                {
                    AndroidPermissionsManager.RequestPermission(new[] // request storage permission to enable snapshots
                            { "android.permission.WRITE_EXTERNAL_STORAGE" },
                        new AndroidPermissionCallback(
                            grantedPermission => // if user allowed is allowed
                            { UnityMainThreadDispatcher.Instance().Enqueue(() =>
                              {
                                  if (Debug.isDebugBuild) { Debug.Log("Permission granted! proceed!"); }
                                  // to deal with race conditions- proceed instead of allowing player to click button again
                                  OnButtonClick("screenshot");
                              });
                            },
                            deniedPermission => // if user denied permission
                            { UnityMainThreadDispatcher.Instance().Enqueue(() =>
                              {
                              Core.Instance.windowManager.ShowInfo("Please allow storage permission to take snapshot. You can also change permissions in Android Application Settings if you changed your mind later");
                              });
                            }));
                    break;
                }
#endif
                StartCoroutine("TakeScreenshot");
                break;

            //MainUIRightPanel
            case "achievements":
                Core.Instance.windowManager.ShowWindow("Home/WAchievements");
                Core.Instance.decorManager.TriggerAchievementViewed();
                break;

            //SocialTopPanel
            case "facebook":
                if (!FB.IsLoggedIn)
                {
                    Core.Instance.facebookManager.Login();
                }
                break;
            case "social":
                Core.Instance.playfabManager.EnsureLoggedIn(ShowWSocial);
                break;
            case "send_energy":
                if (sendEnergyAction != null)
                {
                    sendEnergyAction();
                }
                break;
            case "send_magnifier":
                if (sendMagnifierAction != null)
                {
                    sendMagnifierAction();
                }
                break;
            case "vip":
                Core.Instance.vipRewardManager.ShowWindow();
                break;
#if UNITY_ANDROID
            case "leaderboards":
                if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) 
                {
                    GooglePlayManager.Instance.ShowLeaderBoardById("YOUR_LEADERBOARD_ID");
                } else {
                    GooglePlayConnection.Instance.Connect();
                }
                break;
#endif
            
            case "iap_treat":
                if (!string.IsNullOrEmpty(visitingPlayersPlayfabId))
                {
                    Core.Instance.windowManager.ShowWindow("AllScene/WIAPTreat", new WIAPTreatData() { layoutType = WIAPTreat.LayoutType.Purchase, visitingPlayfabId = visitingPlayersPlayfabId });
                }
                else
                {
                    iapTreatBtnController.ShowReceivedIAPTreat();
                }
                break;
        }
    }

    public void OnBlueprintButtonClick(int idx)
    {
        List<PairInt> pendingList = Core.Instance.decorManager.GetPendingBlueprints();
        PairInt clicked = pendingList[idx];
        DecorDataRow row = DecorData.Instance.Rows.FirstOrDefault((data => (data._CategoryIdx == clicked.first && data._OptionsIdx == clicked.second)));
        Core.Instance.windowManager.ShowWindow("Home/WBuildDecor", row);
    }

    void ShowWSocial()
    {
        Core.Instance.facebookManager.CheckFriendsPermission(()=>{
            if (wSocial == null)
            {
                wSocial = Instantiate(Resources.Load<WSocial>("Windows/Home/WSocial"), Core.Instance.overlayCanvas.transform, false);
                wSocial.name = "WSocial";
            }
            wSocial.playfabVisitDelegate = TryVisitPlayer;
            wSocial.GetComponent<WindowController>().ShowWindow(ignoreTransition: true);
        });
    }

    public IEnumerator TakeScreenshot()
    {
        Core.Instance.blockInput = true;
        observePanel.gameObject.SetActive(false);
        GameObject hm4LogoForScreenshot = Instantiate(Resources.Load<GameObject>("HomeScene/HM4LogoForScreenshot"), mainUITopPanel.transform.parent, false);
        hm4LogoForScreenshot.transform.DOMoveY(hm4LogoForScreenshot.transform.position.y - 1.0f, 1.0f).From();
        yield return new WaitForSeconds(1.0f);
        Core.Instance.screenshot.TakeScreenshot(() =>
        {
            observePanel.gameObject.SetActive(true);
            Destroy(hm4LogoForScreenshot);
            Core.Instance.windowManager.ShowWindow("Home/WScreenshotSaved");
            Core.Instance.blockInput = false;
        });
    }

    public void UpdateMaterialPanel()
    {
        materialTexts[0].SetText("x" + Core.Instance.storageManager.GetItemCount(MaterialType.Lumber));
        materialTexts[1].SetText("x" + Core.Instance.storageManager.GetItemCount(MaterialType.Nails));
        materialTexts[2].SetText("x" + Core.Instance.storageManager.GetItemCount(MaterialType.Paint));
        materialTexts[3].SetText("x" + Core.Instance.storageManager.GetItemCount(MaterialType.Brick));
        materialTexts[4].SetText("x" + Core.Instance.storageManager.GetItemCount(MaterialType.Iron));
    }

    public void UpdateVipLogo()
    {
        int level = Core.Instance.vipRewardManager.GetVIPLevel();
        if (level < 1)
        {
            vipButtonText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            vipButtonText.transform.parent.gameObject.SetActive(true);
            vipButtonText.text = level.ToString();
        }
    }

    public bool EndObserving()
    {
        if (!observing)
        {
            return false;
        }

        mainUILeftPanel.GetComponent<PanelController>().TweenIn();
        mainUIBottomPanel.GetComponent<PanelController>().TweenIn();
        mainUITopPanel.GetComponent<PanelController>().TweenIn();
        observePanel.TweenOut();
        observing = false;
        return true;
    }

    void HideMainUIBottomPanel()
    {
        decorateUIPanel.GetComponent<PanelController>().TweenOut();
        decorateTopPanel.GetComponent<PanelController>().TweenOut();
        Core.Instance.coinsManager.SetPanelToNull(relocate: false);
        Core.Instance.gemsManager.SetPanelToNull(relocate: false);
        mainUIBottomPanel.GetComponent<PanelController>().TweenIn();
        mainUILeftPanel.GetComponent<PanelController>().TweenIn();
        mainUITopPanel.GetComponent<PanelController>().TweenIn();
        if (emmaController)
        {
            emmaController.FadeSkeletons(1);
        }
        if (IsCatVisible())
        {
            catController.FadeSkeletons(1);
        }
        
    }

    void VisitPlayer(string playfabId, string playerName, string fbId, string fbName, Sprite displayPicture, string decorVariants, string wishlistString, string catCostume, bool isFriend)
    {
        RemovePopUpCor();

        mainUIBottomPanel.GetComponent<PanelController>().TweenOut();
        vipButtonText.transform.parent.gameObject.SetActive(false);
        topRightButtonPanel.SetActive(false);
        blueprintPanel.SetActive(false);

        visitUIBottomPanel.GetComponent<PanelController>().TweenIn();
        mainUILeftPanel.GetComponent<PanelController>().TweenIn();

        //Disable Facebook login
        Core.Instance.facebookManager.LoggedOut -= FBLoggedOut;
        Core.Instance.facebookManager.PictureUpdated -= FBPictureUpdated;
        Core.Instance.facebookManager.FacebookNameUpdated -= FBNameUpdated;

        if (playerName == null)
        {
            playerName = string.Empty;
        }
        txtPlayerName.text = Regex.Replace(playerName, @"\s?\((\d+)?\)?$", string.Empty);
        txtFacebookName.text = fbName;
        imgDisplayPic.sprite = displayPicture;
        visitingPlayersPlayfabId = playfabId;
        visitingPlayersFbId = fbId;

        //Decor
        bool retrievalSuccessful = decorItemsController.RenderDecorItemsWithData(decorVariants);

        //Wishlist
        if (isFriend)
        {
            retrievalSuccessful = RenderVisitingPlayersWishlist(wishlistString, isFriend) && retrievalSuccessful;

            sendEnergyAction = CreateSendSocialHelpAction(isFriend, "energy");
            sendMagnifierAction = CreateSendSocialHelpAction(isFriend, "magnifier");
            butSendEnergy.SetActive(true);
            butSendMagnifier.SetActive(true);
        }
        else
        {
            butSendEnergy.SetActive(false);
            butSendMagnifier.SetActive(false);
        }

        emmaController.gameObject.SetActive(false);

        if (iapTreatBtnController)
        {
            iapTreatBtnController.UpdateView(isFriend && wishlistString != "-");
        }

        Core.Instance.notificationsManager.UpdateNotification(NotificationsID.IAPTreat);

        bool retrievedCatCostume = (catCostume != null && catCostume != string.Empty);

        if (retrievedCatCostume)
        {
            if (catController == null)
            {
                catController = CreateCat();
            }
            emmaController.SetCatDependencies(catController);
            List<int> costume = new List<int>();
            foreach (var item in catCostume.Split(','))
            {
                int costumeIndex = int.Parse(item);
                costumeIndex++;
                costume.Add(costumeIndex);
            }

            catController.RenderCostumeWithData(costume);
        }
        else
        {
            if (catController != null)
            {
                emmaController.SetCatDependencies(null);
                Destroy(catController.gameObject);
                catController = null;
            }
        }

        Core.Instance.messageBus.Send("VISIT_PLAYER", playfabId, fbId, isFriend);

        if (!retrievalSuccessful)
        {
            Core.Instance.windowManager.ShowInfo("Some items cannot be retrieved. Please update the game to the latest version.");
        }
    }

    public void TryVisitPlayer(string playfabId, string playerName, string fbId, string fbName, Sprite displayPicture, bool isFriend)
    {
        shouldBlackBGProceed = false;
        StartCoroutine(ShowBlackScreen());
        
        Core.Instance.playfabManager.GetVisitingData(playfabId,
        result =>
        {
            string decorVariants = string.Empty;
            
            if(result.Data.ContainsKey("decorItemLevel"))
            {
                decorVariants = result.Data["decorItemLevel"].Value;
            } 
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("HomeSceneController.TryVisitPlayer() with id " + playfabId + ", the player has no decor data, using default");
                }
            }
            
            string wishlist = string.Empty;
            if (result.Data.ContainsKey("wishlist"))
            {
                wishlist = result.Data["wishlist"].Value;
            }

            string catCostume = string.Empty;
            if (result.Data.ContainsKey("catItem"))
            {
                catCostume = result.Data["catItem"].Value;
            }

            VisitPlayer(playfabId, playerName, fbId, fbName, displayPicture, decorVariants, wishlist, catCostume, isFriend);


            if (wSocial != null)
            {
                wSocial.GetComponent<WindowController>().CloseWindow(false);
            }


            shouldBlackBGProceed = true;
        },
        error =>
        {
            Debug.LogWarning("Fail getting decor data");
            string msg = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
            Core.Instance.windowManager.CreateAndShowMessageDialog(msg);
            shouldBlackBGProceed = true;
        });
    }

    public void TrySendItemToFriend(string playfabId, string fbId, string itemName)
    {
        WInfo waitIndicator = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
        Core.Instance.playfabManager.GetCanSendItemTo(playfabId,
        playfabResult =>
        {
            JSONNode jNode = JSON.Parse(playfabResult.FunctionResult.ToString());
            bool canSendItem = jNode["can_send"].AsBool;

            if (canSendItem)
            {
                waitIndicator.GetComponent<WindowController>().CloseWindow(false, true);

                Core.Instance.facebookManager.SendItem(fbId, itemName, 1,
                result =>
                {
                    Debug.Log("Success Send " + itemName + " to " + fbId);

                    if (!Core.Instance.itemCollectionManager.IsExtraItem(itemName))
                    {
                        Core.Instance.storageManager.RemoveItem(StorageItemType.WishlistItem, itemName, 1);
                    }

                    WInfo winfoSendSuccess = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);

                    Core.Instance.playfabManager.SetAlreadySendItemTo(playfabId,
                    playfabResult2 =>
                    {
                        winfoSendSuccess.GetComponent<WindowController>().CloseWindow(false, true);

                        if (playfabResult2.Error != null)
                        {
                            Debug.LogWarning("HomeSceneControoler.TrySendItemToFriend().SetAlreadySendItemTo() : succedeed with facebook, ran playfab cloudscript with error " + playfabResult2.Error.Error);
                        }
                    },
                    error =>
                    {
                        winfoSendSuccess.GetComponent<WindowController>().CloseWindow(false, true);

                        Debug.LogWarning("HomeSceneController.TrySendItemToFriend().SetAlreadySendItemTo() : succedeed with facebook, but fail to tell playfab that we've send item to a friend");
                    });
                },
                error =>
                {
                    Debug.LogWarning("HomeSceneController.TrySendItemToFriend() Error : " + error);
                });
            }
            else
            {
                waitIndicator.SetIsLoading(false);
                waitIndicator.SetMessage("Can't do that! You already sent an item to this player today!");
                waitIndicator.SetCloseable(true);
            }
        },
        error =>
        {
            Debug.LogWarning("HomeSceneController.TrySendEnergy() Error : " + error);
            waitIndicator.SetIsLoading(false);
            string msg = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
            waitIndicator.SetMessage(msg);
            waitIndicator.SetCloseable(true);
        });
    }
    
    public void TrySendSocialHelp(string playfabId, string helpType)
    {
        WInfo waitIndicator = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);

        Core.Instance.playfabManager.SendSocialHelp(
            playfabId,
            helpType,
        result =>
        {
            JSONNode jNode = JSON.Parse(result.FunctionResult.ToString());
            bool notHitLimit = jNode["success"].AsBool;

            if (notHitLimit)
            {
                int substractAmount;
                int benefitAmount;

                if (helpType == "magnifier")
                {
                    substractAmount = SocialEnergyManager.SEND_MAGNIFIER_AMOUNT;
                    benefitAmount = SocialEnergyManager.SEND_MAGNIFIER_INFLUENCE_AMOUNT;
                }
                else
                {
                    substractAmount = SocialEnergyManager.SEND_ENERGY_AMOUNT;
                    benefitAmount = SocialEnergyManager.SEND_ENERGY_INFLUENCE_AMOUNT;
                }

                Core.Instance.socialEnergyManager.Subtract(substractAmount);
                Core.Instance.influenceManager.Add(benefitAmount);
                Core.Instance.messageBus.Send("SOCIAL_HELP", helpType);

                waitIndicator.SetIsLoading(false);
                string msg = LeanLocalization.GetTranslationText("social_send_success");
                waitIndicator.SetMessage(msg);
                waitIndicator.SetCloseable(true);
            }
            else
            {
                waitIndicator.SetIsLoading(false);
                string msg = LeanLocalization.GetTranslationText("social_send_limited");
                waitIndicator.SetMessage(msg);
                waitIndicator.SetCloseable(true);
            }
        },
        error =>
        {
            Debug.LogWarning("HomeSceneController.TrySendEnergy() Error : " + error);
            waitIndicator.SetIsLoading(false);
            string msg = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
            waitIndicator.SetMessage(msg);
            waitIndicator.SetCloseable(true);
        });
    }
    
    public UnityEngine.Events.UnityAction CreateSendSocialHelpAction(bool isFriend, string helpType)
    {
        if (isFriend)
        {
            return () =>
            {
                
                int substractAmount;

                if (helpType == "magnifier")
                {
                    substractAmount = SocialEnergyManager.SEND_MAGNIFIER_AMOUNT;
                }
                else
                {
                    substractAmount = SocialEnergyManager.SEND_ENERGY_AMOUNT;
                }

                if (Core.Instance.socialEnergyManager.HasAmount(substractAmount))
                {
                    TrySendSocialHelp(visitingPlayersPlayfabId, helpType);
                }
                else
                {
                    Core.Instance.socialEnergyManager.HandleNotEnoughAmount(substractAmount);
                }
            };
        }
        else
        {
            return () =>
            {
                Core.Instance.windowManager.CreateAndShowMessageDialog("Can't send, not a friend");
            };
        }
    }

    public bool RenderVisitingPlayersWishlist(string wishlistString, bool isFriend)
    {
        if (!isFriend || wishlistString == "-")
        {
            panelWishlist.transform.parent.gameObject.SetActive(false);
            return true;
        }

        panelWishlist.transform.parent.gameObject.SetActive(true);

        bool atLeastOneRetrievalFailed = false;

        if (string.IsNullOrEmpty(wishlistString))
        {
            wishlistString = ",,,,";
        }
        string[] wishlist = wishlistString.Split(',');
        for (int i = 0; i < wishlist.Length; ++i)
        {
            bool show = false;
            Sprite sprite = null;
            float aspectRatio = 1;
            UnityEngine.Events.UnityAction sendItemAction = null;
            string itemName = string.Empty;

            if (wishlist[i] != null && wishlist[i] != string.Empty)
            {
                itemName = wishlist[i].Replace('_', ' ').ToLower().ToTitleCase();
                string textureName = wishlist[i].ToLower();
                if (Core.Instance.iconsAtlas.ContainsKey(textureName))
                {
                    show = true;
                    sprite = Core.Instance.iconsAtlas[textureName];
                    aspectRatio = sprite.rect.size.x / sprite.rect.size.y;

                    if (isFriend)
                    {
                        sendItemAction = () =>
                        {
                            bool isExtraItem = Core.Instance.itemCollectionManager.IsExtraItem(itemName);

                            bool hasItemInStorage = Core.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, itemName) > 0;

                            if (!isExtraItem && !hasItemInStorage)
                            {
                                Debug.LogWarning("HomeSceneController.RenderVisitingPlayersWishlist().action : We dont have enough " + itemName + " to be sent");


                                //Generate infoBox
                                WInfo wInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));

                                // Set Value
                                wInfo.SetTitle(string.Empty);

                                wInfo.SetMessage(LeanLocalization.GetTranslationText("have_no_item").Replace("{0}", itemName));

                                // Show Window
                                wInfo.GetComponent<WindowController>().ShowWindow();
                            }
                            else
                            {
                                WConfirmSendItem wConfirmSendItem = Instantiate(Resources.Load<WConfirmSendItem>("Windows/Home/WConfirmSendItem"));
                                wConfirmSendItem.SetItem(textureName);

                                string messageID = "confirm_send_wishlist";
                                if (isExtraItem) { messageID = "confirm_send_charger"; }
                                wConfirmSendItem.txtConfirm.text = LeanLocalization.GetTranslationText( messageID );
                                wConfirmSendItem.txtMessage.text = LeanLocalization.GetTranslationText("send_once_per_day");
                                wConfirmSendItem.actionConfirm = () =>
                                {
                                    wConfirmSendItem.GetComponent<WindowController>().CloseWindow();
                                    TrySendItemToFriend(visitingPlayersPlayfabId, visitingPlayersFbId, itemName);
                                };
                                wConfirmSendItem.GetComponent<WindowController>().ShowWindow();
                            }
                        };
                    }
                    else
                    {//not a friend
                        sendItemAction = () =>
                        {
                            Core.Instance.windowManager.CreateAndShowMessageDialog("Can't send, not a friend");
                        };
                    }
                }
                else
                {
                    atLeastOneRetrievalFailed = true;
                }
            }

            //render old sprite if wanna show one
            visitingPlayersWishlist[i].gameObject.SetActive(show);
            visitingPlayersWishlist[i].GetComponent<AspectRatioFitter>().aspectRatio = aspectRatio;
            visitingPlayersWishlist[i].sprite = sprite;

            Button itemBtn = visitingPlayersWishlist[i].GetComponent<Button>();
            itemBtn.onClick.RemoveAllListeners();
            if (sendItemAction != null)
            {
                itemBtn.onClick.AddListener(sendItemAction);
            }
        }

        return !atLeastOneRetrievalFailed;
    }

    public void GoHome()
    {
        if (visitingPlayersPlayfabId == string.Empty)
        {
            Debug.LogWarning("HomeSceneController.GoHome() finds visitingPlayersPlayfabId is empty, you're currently not visiting, you might be at home when calling this, aborting all GoHome() routines");
            return;
        }

        StartCoroutine(ShowBlackScreen(
            darkAction: () => 
            {
                txtPlayerName.text = SaveManager.playerData.playerName;
                txtFacebookName.text = fbName;
                imgDisplayPic.sprite = displayPicture;
                visitingPlayersFbId = string.Empty;
                visitingPlayersPlayfabId = string.Empty;
                decorItemsController.RenderDecorItemsWithData(Core.Instance.decorManager.GetVariants());
                RenderVisitingPlayersWishlist(",,,,", false);

                //Enable Facebook Login
                Core.Instance.facebookManager.LoggedOut += FBLoggedOut;
                Core.Instance.facebookManager.PictureUpdated += FBPictureUpdated;
                Core.Instance.facebookManager.FacebookNameUpdated += FBNameUpdated;

                mainUIBottomPanel.GetComponent<PanelController>().TweenIn();
                UpdateVipLogo();
                topRightButtonPanel.SetActive(true);
                blueprintPanel.SetActive(true);
                visitUIBottomPanel.GetComponent<PanelController>().TweenOut();
                emmaController.gameObject.SetActive(true);

                if (iapTreatBtnController)
                {
                    iapTreatBtnController.UpdateView();

                    IAPTreatButtonController.CheckReceivedItemsInBackground();
                }


                bool catOwned = SaveManager.playerData.catOwned;
                if (catOwned)
                {
                    if(catController == null)
                    {
                        catController = CreateCat();
                    }

                    emmaController.SetCatDependencies(catController);
                    catController.RenderCostumeWithData(SaveManager.playerData.catCostumeLevel.DeepCopy());
                }
                else if (!catOwned && catController != null)
                {
                    emmaController.SetCatDependencies(null);
                    Destroy(catController.gameObject);
                    catController = null;
                }
            },
            brightAction: () =>
            {
                if (wSocial != null)
                {
                    wSocial.GetComponent<WindowController>().ShowWindow(ignoreTransition: true);
                }
            }
            ));
    }

    IEnumerator ShowBlackScreen(UnityAction darkAction = null, UnityAction brightAction = null)
    {
        GameObject go = new GameObject();
        go.name = "temporaryBlackBGforVisiting";
        visitingBlackscreen = go.AddComponent<Image>();
        visitingBlackscreen.transform.SetParent(Core.Instance.topLayerCanvas.transform, false);
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);

        Color transparent = new Color(0, 0, 0, 0);
        Color opaque = new Color(0, 0, 0, 1);

        float startTime = Time.time;
        bool isFadingTowardBlack = true;
        float fadeDuration = 0.5f;

        while (isFadingTowardBlack)
        {
            float t = (Time.time - startTime) / fadeDuration;
            visitingBlackscreen.color = Color.Lerp(transparent, opaque, t);
            if (t > 1f)
            {
                isFadingTowardBlack = false;
            }
            yield return null;
        }

        if (darkAction != null)
        {
            darkAction();
        }

        yield return new WaitUntil(() => shouldBlackBGProceed);

        StartCoroutine(HideBlackScreen(brightAction));
    }

    IEnumerator HideBlackScreen(UnityAction action)
    {
        Color transparent = new Color(0, 0, 0, 0);
        Color opaque = new Color(0, 0, 0, 1);

        float startTime = Time.time;
        bool isFadingTowardBlack = true;
        float fadeDuration = 0.5f;

        while (isFadingTowardBlack)
        {
            float t = (Time.time - startTime) / fadeDuration;
            visitingBlackscreen.color = Color.Lerp(opaque, transparent, t);
            if (t > 1f)
            {
                isFadingTowardBlack = false;
            }
            yield return null;
        }

        visitingBlackscreen.gameObject.SetActive(false);
        Destroy(visitingBlackscreen.gameObject);
        visitingBlackscreen = null;

        if (action != null)
        {
            action();
        }
    }

    void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
    {
        if (type == StorageItemType.Material)
        {
            UpdatePendingBlueprintsDisplay();
            UpdateMaterialPanel();
        }
    }

    public void UpdatePendingBlueprintsDisplay()
    {
        List<PairInt> pend = Core.Instance.decorManager.GetPendingBlueprints();

        for (int i = 0; i < blueprintTexts.Count; ++i)
        {
            DOTween.Kill(blueprintTexts[i].transform.parent);
            if (pend.Count > i)
            {
                blueprintTexts[i].transform.parent.gameObject.SetActive(true);
                blueprintTexts[i].text = Core.Instance.decorManager.GetDecorName(pend[i].first, pend[i].second);
                if (Core.Instance.decorManager.HasEnoughMaterialsFor(pend[i].first, pend[i].second))
                {
                    Utilities.TweenPunchScaleButton(blueprintTexts[i].transform.parent);
                }
                Core.Instance.notificationsManager.UpdateNotification((NotificationsID)((int)NotificationsID.Blueprint1 + i));
            }
            else
            {
                blueprintTexts[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }


    void FBNameUpdated(string fbName)
    {
        this.fbName = fbName;
        txtFacebookName.text = fbName;
    }

    void FBPictureUpdated(Sprite displayPicture)
    {
        if (displayPicture != null)
        {
            this.displayPicture = displayPicture;
            imgDisplayPic.sprite = displayPicture;
        }
        else
        {
            imgDisplayPic.sprite = blankDisplayPicture;
        }
    }

    void FBLoggedOut()
    {
        string msg = LeanLocalization.GetTranslationText("facebook_not_connected");
        FBNameUpdated(msg);
        FBPictureUpdated(null);
    }

    void OnDialogueStart()
    {
        if (emmaController != null)
        {
            emmaController.FadeSkeletons(0);
        }
    }

    void OnDialogueEnd()
    {
        if (emmaController != null)
        {
            emmaController.FadeSkeletons(1);
        }
    }

    void OnDialogueActionTriggered(string action)
    {
        if (action == "give_4_gems")
        {
            Core.Instance.gemsManager.Add(4);
            Core.Instance.dialogueManager.SetDialogShowed(Core.Instance.dialogueManager.currentDialogueId);
        }
        else if (action == "hide_decor_panel")
        {
            HideMainUIBottomPanel();
        }
        else if (action.StartsWith("play_sound_"))
        {
            string soundName = action.Substring("play_sound_".Length);
            SoundManager.PlaySFX(SoundManager.Load(soundName));
            DOVirtual.DelayedCall(0.8f, () =>
            {
                Core.Instance.dialogueManager.DialogueEvent.Invoke("sound_complete");
            }, false);
        }
        else if(action == "show_change_name")
        {
            DOVirtual.DelayedCall(1.0f, () =>
            {
                Core.Instance.windowManager.ShowWindow("Home/WChangePetName", true);
                if (catController == null)
                {
                    catController = CreateCat();
                }
                catController.RenderCostumeWithData(SaveManager.playerData.catCostumeLevel.DeepCopy());
            });
            SaveManager.playerData.catOwned = true;
            SaveManager.SaveGame();

            if (PlayfabManager.IsLoggedIn)
            {
                Core.Instance.playfabManager.UpdateCatData(SaveManager.playerData.catCostumeLevel);
            }
        }
    }

}
