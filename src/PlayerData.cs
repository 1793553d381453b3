using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Everything the game saves for the player, written as JSON by SaveManager.
/// </summary>
[Serializable]
public class PlayerData
{
    public string gameVersion;

    // Player
    public string playerName;
    public string petName = "";
    public string facebookID;
    public int playerLevel = 1;
    public double exp;
    public int vipLevel;
    public float totalSpending;

    // Currencies
    public double totalCoins;
    public double totalScore;
    public double totalGems;
    public double energy = 50;
    public int maxEnergy = 50;
    public double tickets;

    // Social
    public int socialLevel = 1;
    public int socialExp;
    public int socialEnergy = 10;
    public int maxSocialEnergy = 10;

    // Storage, purchases and limits
    public int storageCapacity = StorageManager.START_CAPACITY;
    public List<StorageItem> storageItems = new List<StorageItem>();
    public List<AmuletID> activeAmulets = new List<AmuletID>();
    public int[] chests = new int[4];
    public List<DailyChest> dailyChests = new List<DailyChest>();
    public List<LimitedItem> limitedItems = new List<LimitedItem>();
    public List<IAPPurchaseData> pendingIAPs = new List<IAPPurchaseData>();
    public List<IAPPurchaseData> purchasedIAPs = new List<IAPPurchaseData>();
    // Special offers by OfferID: when each started offer ends (UTC), and those bought
    public Dictionary<int, DateTime> specialOfferEndTimes = new Dictionary<int, DateTime>();
    public List<int> specialOffersBought = new List<int>();

    // Cooldowns: when each ends (UTC)
    public Dictionary<CooldownID, DateTime> cooldownEndTimes = new Dictionary<CooldownID, DateTime>();

    // Dialogues shown, by DialogueID or dialogue number
    public List<int> shownDialogues = new List<int>();

    // Main quests: state and task progress (JSON array) by quest number
    public Dictionary<int, Elvevan.HM4.QuestSystem.Quest.QuestState> questStates = new Dictionary<int, Elvevan.HM4.QuestSystem.Quest.QuestState>();
    public Dictionary<int, string> questProgress = new Dictionary<int, string>();

    // Hidden object scenes, by scene index
    public List<int> sceneCurrentLevel = Enumerable.Repeat(0, Elvevan.HM4.Settings.totalAvailableScenes).ToList();
    public List<int> sceneCurrentStars = Enumerable.Repeat(0, Elvevan.HM4.Settings.totalAvailableScenes).ToList();
    public List<string> sceneCurrentGameMode = Enumerable.Repeat("", Elvevan.HM4.Settings.totalAvailableScenes).ToList();
    public List<int> scenePlayedCounter = Enumerable.Repeat(0, Elvevan.HM4.Settings.totalAvailableScenes).ToList();
    public List<int> unlockedScenes = new List<int> { 0 };
    public bool hideHOInfo;
    public int hoPlayedCount;

    // Pet, Emma and decor
    public bool catOwned;
    public List<int> catCostumeLevel = new List<int> { 0, 0, 0, 0, 0, 0 };
    public int[] catCostumeBought = new int[6];
    public int[][] catCostumePieceStatus = { new int[7], new int[7], new int[7], new int[7], new int[7], new int[7] };
    public EmmaOutfitID emmaCurrentOutfit;
    public List<int> decorItemBought = new List<int>();
    // The option in use of each decor category (0: the original decor), and the blueprints bought but not built
    public List<int> decorItemLevel = Enumerable.Repeat(0, Enum.GetNames(typeof(DecorID)).Length).ToList();
    public List<PairInt> decorBlueprints = new List<PairInt>();

    // Mini-games and settings
    public int miniGameMode;
    public int totalHoneyCollected;
    public int onetLastCasual;
    public int onetLastHard;
    public int[] achievementCounters = new int[Enum.GetNames(typeof(AchievementID)).Length];
    public int checkInDay;
    public DateTime checkInDate;
    public bool muteMusic;
    public bool muteSound;

    // Seasonal events
    public string savedSeasonalName;
    public List<int> seasonalItem = new List<int>();
    public int seasonalItemCount;
    public List<bool> seasonalDailyTasksCompleteClaimed = new List<bool>();
    public DateTime seasonalDailyTasksDate;
    public string seasonalDailyTasks;
    public bool isSeasonalDailyTasksCompleted;
    public bool isSeasonalDailyTasksCompleteAllClaimed;
    public int seasonalConsecutiveDailyTaskFinished;
}
