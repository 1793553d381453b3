using System;
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's root: one object kept across scenes that holds the managers, the icon and window atlases and
/// the canvases that windows and overlays use. Init() makes the managers once.
/// </summary>
public class Core : Singleton<Core>
{
    public static bool isQuitting;

    public bool blockInput;
    public Dictionary<string, Sprite> iconsAtlas;
    public Dictionary<string, Sprite> windowAtlas;
    public GameObject overlayCanvas;
    public GameObject topLayerCanvas;

    public WindowManager windowManager;
    public VersionManager versionManager;
    public LocalNotificationManager localNotificationManager;
    public AnalyticsManager analyticsManager;
    public FacebookManager facebookManager;
    public PlayfabManager playfabManager;
    public MailManager mailManager;
    public ScreenshotManager screenshot;
    public DialogueManager dialogueManager;
    public CooldownManager cooldownManager;
    public CustomBoosterManager customBoosterManager;
    public CoinsManager coinsManager;
    public ExpManager expManager;
    public GemsManager gemsManager;
    public EnergyManager energyManager;
    public TicketManager ticketManager;
    public TimeManager timeManager;
    public StorageManager storageManager;
    public AmuletsManager amuletsManager;
    public TradeManager tradeManager;
    public ChestManager chestManager;
    public TooltipManager tooltipManager;
    public ItemCollectionManager itemCollectionManager;
    public MessageBus messageBus;
    public VipRewardManager vipRewardManager;
    public QuestManager questManager;
    public DailyQuestManager dailyQuestManager;
    public HOGameplayManager hoGameplayManager;
    public DecorManager decorManager;
    public AchievementsManager achievementsManager;
    public InfluenceManager influenceManager;
    public SocialEnergyManager socialEnergyManager;
    public NotificationsManager notificationsManager;
    public TipsAndFactsManager tipsAndFactsManager;
    public FeaturesManager featuresManager;
    public CheckInRewardManager checkInRewardManager;
    public SpecialOfferManager specialOfferManager;
    public SeasonalManager seasonalManager;
    public SeasonalDailyTaskManager seasonalDailyTaskManager;
    public SeasonalHODropManager seasonalHODropManager;
    public IAPManager iapManager;
    public LimitedItemManager limitedItemManager;
#if UNITY_ANDROID || UNITY_IOS
    public SeedsManager seedsManager;
#endif

    bool initialized;
    readonly List<GameObject> unblockableObjects = new List<GameObject>();

    /// <summary>Loads the save and makes the managers; later calls do nothing.</summary>
    public void Init()
    {
        if (initialized) return;
        initialized = true;

        SaveManager.LoadGame();
        VersionManager.OnAppOpenedSavedGameVersion = SaveManager.playerData.gameVersion;

        iconsAtlas = Resources.LoadAll<Sprite>("Atlas/Icons").ToDictionary(s => s.name);
        windowAtlas = Resources.LoadAll<Sprite>("Atlas/Window").ToDictionary(s => s.name);
        overlayCanvas = MakeCanvas("Overlay Canvas");
        topLayerCanvas = MakeCanvas("Top Layer Canvas");

        windowManager = new WindowManager();
        analyticsManager = new AnalyticsManager();
        cooldownManager = new CooldownManager();
        customBoosterManager = new CustomBoosterManager();
        dialogueManager = new DialogueManager();
        messageBus = new MessageBus();
        vipRewardManager = new VipRewardManager();
        localNotificationManager = new LocalNotificationManager();
        coinsManager = gameObject.AddComponent<CoinsManager>();
        expManager = gameObject.AddComponent<ExpManager>();
        gemsManager = gameObject.AddComponent<GemsManager>();
        energyManager = gameObject.AddComponent<EnergyManager>();
        ticketManager = gameObject.AddComponent<TicketManager>();
        timeManager = gameObject.AddComponent<TimeManager>();
        storageManager = new StorageManager();
        amuletsManager = new AmuletsManager();
        tradeManager = new TradeManager();
        chestManager = new ChestManager();
        tooltipManager = new TooltipManager(topLayerCanvas.transform);
        itemCollectionManager = new ItemCollectionManager();
        facebookManager = new FacebookManager();
        playfabManager = new PlayfabManager();
        mailManager = new MailManager();
        screenshot = gameObject.AddComponent<ScreenshotManager>();
        versionManager = new VersionManager();
        specialOfferManager = new SpecialOfferManager();
        seasonalManager = new SeasonalManager();
        seasonalDailyTaskManager = new SeasonalDailyTaskManager();
        iapManager = gameObject.AddComponent<IAPManager>();
        limitedItemManager = gameObject.AddComponent<LimitedItemManager>();
#if UNITY_ANDROID || UNITY_IOS
        seedsManager = gameObject.AddComponent<SeedsManager>();
#endif
        influenceManager = gameObject.AddComponent<InfluenceManager>();
        socialEnergyManager = gameObject.AddComponent<SocialEnergyManager>();
        notificationsManager = new NotificationsManager(mailManager);
        tipsAndFactsManager = new TipsAndFactsManager();
        featuresManager = new FeaturesManager();
        checkInRewardManager = new CheckInRewardManager();
        dailyQuestManager = new DailyQuestManager();
        hoGameplayManager = new HOGameplayManager();
        decorManager = new DecorManager();
        achievementsManager = new AchievementsManager();
        questManager = new QuestManager();
        questManager.LoadQuests();
        seasonalHODropManager = new SeasonalHODropManager();
        seasonalManager.Init();
        seasonalDailyTaskManager.RunInitialSetup();
        seasonalHODropManager.RunInitialSetup();
    }

    /// <summary>
    /// After the save is swapped for another player's, makes again what Init made from the old one: the version that
    /// wrote the save (the old one's update reward is not the new player's), the quests (the old ones stop following
    /// the game), the season's state and tasks, and the limited items' resets.
    /// </summary>
    public void ReloadFromSave()
    {
        VersionManager.OnAppOpenedSavedGameVersion = SaveManager.playerData.gameVersion;
        VersionManager.giveUpdateReward = false;
        foreach (Quest quest in questManager.RegisteredQuestList.Values)
        {
            quest.tasks.ForEach(t => t.Stop());
            quest.requirements.ForEach(r => r.Stop());
        }
        questManager = new QuestManager();
        questManager.LoadQuests();
        seasonalManager.RunInitialSetup();
        limitedItemManager.CheckForResetAndClean();
    }

    GameObject MakeCanvas(string canvasName)
    {
        GameObject canvas = new GameObject(canvasName);
        canvas.transform.SetParent(transform, false);
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    void OnApplicationQuit()
    {
        isQuitting = true;
        SaveManager.SaveGame(true, false);
    }

    /// <summary>Loads a scene; onLoaded gets param once the new scene is there.</summary>
    public void LoadScene(SceneID scene, Action<object> onLoaded = null, object param = null)
    {
        blockInput = false;
        if (onLoaded != null)
        {
            Action<Scene, LoadSceneMode> loaded = null;
            loaded = (s, mode) =>
            {
                SceneManager.sceneLoaded -= loaded;
                onLoaded(param);
            };
            SceneManager.sceneLoaded += loaded;
        }
        SceneManager.LoadScene(scene.ToString());
    }

    /// <summary>Keeps an object clickable while input is blocked.</summary>
    public void SetUnblockableObject(GameObject obj)
    {
        if (!unblockableObjects.Contains(obj)) unblockableObjects.Add(obj);
    }

    public void RemoveUnblockableObject(GameObject obj)
    {
        unblockableObjects.Remove(obj);
    }

    /// <summary>Opens a mail to support with the player's details.</summary>
    public void ReportProblem()
    {
        string body = Uri.EscapeDataString("Player: " + SaveManager.playerData.playerName + "\nVersion: " + Application.version + "\nScene: " + SceneManager.GetActiveScene().name);
        Application.OpenURL("mailto:support@studio.example?subject=" + Uri.EscapeDataString("Problem report") + "&body=" + body);
    }
}
