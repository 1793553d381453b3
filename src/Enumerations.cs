/// <summary>
/// Shared identifier enums for scenes, game states, rewards, items, quests, dialogs, cooldowns and
/// notifications, with no logic of their own. A member without an initializer takes the previous
/// value plus one, starting at 0, so SolitaireScene is 9, and inserting a scene before TitleScene
/// would move TitleScene from 6 to 7 and shift every scene after it. An unassigned field of these
/// types holds 0, which names the first-declared member everywhere except QuestFlagID, whose lowest
/// value is 2. Some enums reuse another's member names under different numbers, so conversion
/// between them must go by name.
/// </summary>
public enum SceneID
{
    InitScene,
    HomeScene,
    LevelSelectScene,
    HiddenObjectScene,
    Match3Scene,
    Match3HexScene,
    TitleScene,
    OpeningScene,
    OnetScene,
    SolitaireScene
};

/// <summary>
/// Map is 0, so a GameState field that was never set reads as Map; the rest count up in order, for
/// example Pause is 5 and RegenLevel is 15.
/// </summary>
public enum GameState
{
    Map,
    PrepareGame,
    Playing,
    Highscore,
    GameOver,
    Pause,
    PreWinAnimations,
    Win,
    WaitForPopup,
    WaitAfterClose,
    BlockedGame,
    Tutorial,
    PreTutorial,
    WaitForPotion,
    PreFailed,
    RegenLevel,
};

/// <summary>
/// Same names as in RegularType but different numbers: Money is 0 and Experience 2 here, against 1
/// and 5 there, so an integer cast between the two mislabels values.
/// </summary>
public enum GlobalPanelType
{
    Money,
    Gem,
    Experience,
    Energy,
    Ticket,
    SocialEnergy,
    Storage,
    Influence
};

/// <summary>
/// None occupies 0, so every real reward kind is at least 1 and a zeroed field reads as None;
/// DailyPlatinumChest, the last member, is 29.
/// </summary>
public enum RegularType
{
    None,
    Money,
    Gem,
    Energy,
    MaxEnergy,
    Experience,
    SocialEnergy,
    MaxSocialEnergy,
    Ticket,
    Influence,
    Material,
    Item,
    ItemCollection,
    EventItem,
    Amulet,
    Chest,
    Storage,
    PetItem,
    PetClothes,
    Crate,
    CustomBooster,
    SeasonalItem,
    DecorItem,
    SpecialDecor,
    ExtraItemPreview,
    BackupsToken,
    CheatsToken,
    Costume,
    DailyGem,
    DailyPlatinumChest,
};

/// <summary>
/// Each item's number is fixed by its initializer, so reordering these lines keeps the values; a
/// new item needs a value not already used here, such as 4.
/// </summary>
public enum EventItemID
{
    HalloweenCandy = 0,
    ThanksgivingSpice = 1,
    CandyCane = 2,
    ValentineChocolate = 3
};

/// <summary>
/// Lumber through Paint are 0 to 4 and AllCombined is 5; a material inserted before AllCombined
/// would push AllCombined to 6.
/// </summary>
public enum MaterialType
{
    Lumber,
    Nails,
    Brick,
    Iron,
    Paint,
    AllCombined
};

/// <summary>
/// Money is 0 and Gem 1 here, while RegularType puts them at 1 and 2.
/// </summary>
public enum CurrencyID
{
    Money,
    Gem
};

public enum ParseRegularFormat
{
    Normal,
    NormalWithAmount,
    NormalWithAmountPlus,
    Chest,
    ItemCollection,
    Quest
};

public enum Target
{
    SCORE,
    COLLECT,
    INGREDIENT,
    BLOCKS
};

/// <summary>
/// NONE is 0 and EMPTY is 1, so a zeroed square type is NONE, never EMPTY; THRIVING, declared last,
/// is 7.
/// </summary>
public enum SquareTypes
{
    NONE,
    EMPTY,
    BLOCK,
    WIREBLOCK,
    SOLIDBLOCK,
    DOUBLEBLOCK,
    UNDESTROYABLE,
    THRIVING
};

/// <summary>
/// NONE is 0, so a zeroed item type reads as NONE; INGREDIENT, declared last, is 5.
/// </summary>
public enum ItemsTypes
{
    NONE,
    VERTICAL_STRIPPED,
    HORIZONTAL_STRIPPED,
    PACKAGE,
    BOMB,
    INGREDIENT
};

/// <summary>
/// Lists the same four directions in the same order as Direction, UP 0 through RIGHT 3, so an
/// explicit cast between the two enums keeps the direction only while both orders stay matched.
/// </summary>
public enum PanelDirection
{
    UP,
    DOWN,
    LEFT,
    RIGHT
};

/// <summary>
/// None is 0, which makes each ingredient's integer match the digit in its name: Ingredient2 is 2.
/// </summary>
public enum Ingredients
{
    None,
    Ingredient1,
    Ingredient2
};

public enum Direction
{
    Up,
    Down,
    Left,
    Right
};

public enum FindSeparating
{
    NONE,
    HORIZONTAL,
    VERTICAL
};

public enum LIMIT
{
    MOVES,
    TIME
};

/// <summary>
/// Values are pinned 0 through 9 by initializers, so moving a line keeps its number; a new type
/// needs the next free value, 10.
/// </summary>
public enum HOObjectType
{
    Normal = 0,
    Background = 1,
    BackgroundNotTouchable = 2,
    Coin = 3,
    Logo = 4,
    Shadow = 5,
    Cookies = 6,
    Freeze = 7,
    Animation = 8,
    Event = 9
};

/// <summary>
/// NotAvailable is 0, so a status field that was never assigned reads as NotAvailable until another
/// status is stored.
/// </summary>
public enum ServerTimeStatus
{
    NotAvailable,
    Fetching,
    Available
};

public enum GameDifficulty
{
    Casual,
    Normal,
    Challenge
};

/// <summary>
/// Initializers fix every mode from 0 to 15 with no gaps; a new mode would take 16 to keep the run
/// unbroken, and reusing a number would give two names one value.
/// </summary>
public enum HOGameMode
{ 
    Classic = 0,
    Memory = 1,
    Survival = 2,
    OneByOne = 3,
    ItemHunt = 4,
    MemoryFlash = 5,
    Express = 6,
    MultiExpress = 7,
    ClueSearch = 8,
    PuzzleFill = 9,
    Difference = 10,
    UpsideDown = 11,
    Monochrome = 12,
    Mirror = 13,
    Night = 14,
    MagicLens = 15
};

/// <summary>
/// Each decor slot is pinned 0 through 35 by its initializer, so reordering lines keeps the
/// numbers; MUSIC_INSTRUMENT at 35 is the highest.
/// </summary>
public enum DecorID
{
    STAIRS = 0,
    SOFA = 1,
    STAIRS_HANDRAIL = 2,
    SMALL_PLANT = 3,
    CAT_BED = 4,
    ROCKING_CHAIR = 5,
    WINDOW = 6,
    CURTAIN = 7,
    FIREPLACE = 8,
    CARPET = 9,
    DOOR = 10,
    TV_SET = 11,
    BOOKSHELF = 12,
    CERAMIC = 13,
    FLOOR = 14,
    LOWER_WALL = 15,
    PILLAR = 16,
    RUGS = 17,
    TELEPHONE = 18,
    FLOOR_LAMP = 19,
    AQUARIUM = 20,
    SMALL_STATUE = 21,
    WALL_LAMP = 22,
    UPPER_WALL = 23,
    TALL_PLANT = 24,
    WALL_DECORATION = 25,
    BIRDCAGE = 26,
    STATUE_BASE = 27,
    DECO_PLANT = 28,
    LOBBY_FLOOR = 29,
    FOUNTAIN = 30,
    GRANDFATHER_CLOCK = 31,
    BARTENDER_PLACE = 32,
    BARTENDER_STOOL = 33,
    STATUE = 34,
    MUSIC_INSTRUMENT = 35
};

/// <summary>
/// Ordinary 0, Uncommon 1, Rare 2, Epic 3: any less-than or greater-than comparison between
/// rarities follows this declaration order.
/// </summary>
public enum ItemRarityID
{
    Ordinary,
    Uncommon,
    Rare,
    Epic
};

/// <summary>
/// Implicit values start at AmericanBreakfast as 0 and Angklung as 1; appending after
/// ComicBookCollections keeps all existing numbers, but an insertion anywhere above it shifts every
/// later collection by one.
/// </summary>
public enum ItemCollectionID
{
    AmericanBreakfast,
    Angklung,
    AntiqueVase,
    BambooOrnament,
    BeddingSet,
    AntiqueDocuments,
    BuildingTools,
    ClassicPainting,
    ClassicalMap,
    ClassicalMusic,
    ClassicalUrn,
    DeerHeadDecoration,
    DeskLamp,
    Desserts,
    DetectiveKit,
    DiningSet,
    DollHouse,
    EnglishBreakfast,
    ExoticPlantReplica,
    ExoticPlantSeeds,
    FlowerArrangement,
    FortuneCat,
    GardeningTools,
    GrandpaChair,
    HistoryBooks,
    HoneyJar,
    HouseMiniature,
    JadeOrnament,
    JewelryStash,
    Jukebox,
    Kaleidoscope,
    KitchenSet,
    LadyOfTheLake,
    LibraryManager,
    StillLifePainting,
    PortraitPainting,
    LionStatue,
    LuckyCoin,
    PhantomMask,
    MiningTools,
    CrystalGuitar,
    MusicPlayer,
    NewYorkLife,
    ObservationTools,
    OfficeTools,
    OutdoorRecording,
    Pattiserie,
    PersianCandle,
    PhoneRepairKit,
    RarePlants,
    SecretRecipe,
    ShipInBottle,
    SummerVacation,
    Thanksgiving,
    TimeCapsule,
    ToolboxKit,
    VintagePurse,
    WinterEssentials,
    BreakfastFood,
    FormalWear,
    BusinessTrip,
    HalloweenParty,
    PumpkinMakeover,
    PumpkinTreats,
    FloralOverload,
    ThankfulTree,
    ConrucopiaAplenty,
    ChristmasWreath,
    ChristmasGiftCard,
    ChristmasCookiesSet,
    SnowmanOutfit,
    AncientStatue,
    WineCollection,
    TravelKit,
    CookingSpecial,
    WinterAccessories,
    SecurityCube,
    MovieTime,
    UniqueDragonSculpt,
    GoldEmblemMemoir,
    ExerciseCourse,
    GearModifiedSculpt,
    MasterChefTrophy,
    LovelyBouquetSet,
    ValentineDinnerCooking,
    ValentineSweetsPack,
    SweetPresent,
    CasualOutfit,
    TheaterPlay,
    BestService,
    SportsClubCheer,
    MedicalTrainer,
    BeautyKit,
    OrientalLife,
    SeasideVacation,
    SportFestival,
    FashionPlan,
    DanceParty,
    KidsDream,
    DesignCreator,
    ClassicLiterature,
    CarnivalHoliday,
    LimitedFilateliAlbums,
    TimeConstructHistory,
    HistoricalAncientFigure,
    HomeInspire,
    GardenPlanner,
    AnimalCare,
    PlaygroundMiniature,
    FloralEncyclopedia,
    Gamecraft,
    FunTime,
    OutdoorExplorer,
    AdventureDreams,
    SweetMemories,
    ThanksgivingGarland,
    IndoorPlayset,
    RelaxingGameset,
    HobbyistMiniature,
    TreasureTimeCapsule,
    ToySecretTreasure,
    ComicBookCollections
};

/// <summary>
/// Same implicit numbering as the collections: ActionCam is 0 and Album 1, and removing or
/// inserting an item above the end renumbers every item after it.
/// </summary>
public enum ItemID
{
    ActionCam,
    Album,
    WaterproofCase,
    Bagel,
    Bamboo,
    OreBucket,
    BeachBall,
    BedLinen,
    Bee,
    Bell,
    Binoculars,
    Bolster,
    Bolt,
    Book,
    Bottle,
    Bowl,
    Box,
    Brooch,
    Brush,
    LightBulb,
    Candle,
    Cat,
    Microphone,
    Clay,
    Cleaver,
    Coat,
    Coffee,
    OldCoins,
    ColoredBeads,
    Cookies,
    Computer,
    Cracker,
    Cup,
    Decoder,
    Discs,
    DisplayCase,
    Doll,
    EarMuff,
    Flower,
    Fork,
    Frame,
    FryingPan,
    Crystal,
    GingerTea,
    Gingerbread,
    Glasses,
    Glove,
    GoldenThread,
    Gramophone,
    Hammer,
    Hanger,
    RigidFoam,
    Hat,
    Headphone,
    Helmet,
    Honeycomb,
    HotDog,
    Ink,
    Jacket,
    Jade,
    KeyLimePie,
    Knife,
    Ladle,
    Lamp,
    LibraryCard,
    Loupe,
    Timber,
    Magazine,
    Map,
    Mask,
    Matchbox,
    Microscope,
    Mirror,
    Monocular,
    Net,
    Notebook,
    Notes,
    Oil,
    Palette,
    Paper,
    Papyrus,
    Pen,
    Photo,
    Pickaxe,
    Pillow,
    SmokingPipe,
    MonkeyWrench,
    Pizza,
    Plant,
    Plate,
    Pot,
    PotatoChips,
    Pouch,
    Pudding,
    Rake,
    Ribbon,
    Ruler,
    Saw,
    Scissors,
    Screwdriver,
    Scroll,
    Scythe,
    Seed,
    Shades,
    Ship,
    Shovel,
    Sickle,
    Smoothie,
    SolderingIron,
    SpareBatteries,
    Spoon,
    Stone,
    SugarCube,
    Sunblock,
    Sword,
    Tea,
    Toaster,
    Toys,
    Tripod,
    Tube,
    Turkey,
    Tweezers,
    Umbrella,
    Waffle,
    WateringCan,
    Weeds,
    Wire,
    Wrench,
    Balloon,
    BandAid,
    CatEar,
    CookHat,
    DrillBit,
    Duster,
    Eraser,
    Feather,
    Glue,
    Headband,
    Horn,
    Juice,
    LemonSlice,
    Padlock,
    Pasta,
    Pencil,
    Pipe,
    Plier,
    RabbitEar,
    Razor,
    Recorder,
    RubberBand,
    Sandals,
    Scarf,
    Stylus,
    Teapot,
    Watch,
    Dough,
    Hoe,
    Mixer,
    Passport,
    Suitcase,
    Cereal,
    Milk,
    Bracelet,
    Shoes,
    Belt,
    Trousers,
    Dress,
    Sock,
    AlmondOwlShortbread,
    BatCookies,
    CreepyBranch,
    Cutter,
    DarkCandyApple,
    GhostTartlets,
    Pumpkin,
    RedWine,
    Skeleton,
    SpookyCandle,
    SpookyGlasses,
    WitchHat,
    WitchCupcake,
    GreenBean,
    Cheese,
    Pepper,
    Salt,
    OliveOil,
    Nuts,
    Fruits,
    Wheats,
    Basket,
    ThankfulCard,
    Leaves,
    Branch,
    Ornament,
    Vase,
    Baubles,
    Santa,
    Card,
    FirTree,
    SnowmanButton,
    SnowmanEarmuff,
    SnowmanHat,
    SnowmanMittens,
    SnowmanScarf,
    Dragon,
    Dumbbell,
    Egg,
    Gears,
    GoldBar,
    GoldChain,
    Locket,
    Marbles,
    Medal,
    Napkin,
    Necklace,
    RecipeBook,
    SculptKnife,
    Spray,
    Stopwatch,
    Towel,
    Wings,
    GoldenBowl,
    Sweets,
    LovelyWrapper,
    Wine,
    ValentineCard,
    Perfume,
    Cakes,
    Polaroid,
    Lollipop,
    Hairpin,
    Fan,
    Gown,
    MakeupSet,
    CarbonateDrink,
    FrenchFries,
    NamePlate,
    Tray,
    Megaphone,
    Cap,
    Popcorn,
    MovieTicket,
    PomPoms,
    Flashlight,
    AidKit,
    Lotion,
    CurlingIron,
    MeatBun,
    Chopsticks,
    Lantern,
    Pareo,
    Sunglasses,
    Baton,
    Trophy,
    Purse,
    InvitationCard,
    Guitar,
    Wok,
    Mitten,
    Sand,
    Pail,
    Heels,
    RainbowHourglass,
    Liquid,
    WindingKey,
    Blocks,
    DigitalClock,
    StoryBook,
    Kite,
    CottonCandy,
    Headlamp,
    ClownFigure,
    Paintbrush,
    Parchment,
    Stamp,
    Sundial,
    Gift,
    Totem,
    Artifact,
    Catalogue,
    AlbumCase,
    Pitchfork,
    Planks,
    Hay,
    NoticeBoard,
    Syringe,
    Clipper,
    Quill,
    Disinfectant,
    Boots,
    Stand,
    Sandbox,
    FurBall,
    DartPack,
    Dominos,
    Gamepad,
    Papercraft,
    Comics,
    Pinecone,
    Tent,
    Bandana,
    Machete,
    TreasureChest,
    MiniBow,
    Flag,
    Console,
    Figurines,
    Aromatherapy,
    Snacks,
    PokerCards,
    GoldCoins,
    Bag,
    Statue,
    Mat,
    Dice,
    Origami,
    Tin,
    Camera,
    ColoringSand,
    PaintSpray,
    Pendant,
    Puzzle,
    MiniBike,
    GoldenPen,
    ElectricParts
};

/// <summary>
/// UnlimitedEnergy is 0 here but 20 in CooldownID, and CooldownID also puts ExpertTicket between
/// DoubleExp and DoubleMoney, so DoubleMoney is 4 here and 25 there; match the two by name.
/// </summary>
public enum CustomBoosterID
{
    UnlimitedEnergy,
    DoubleMaterials,
    DoubleMinigameReward,
    DoubleExp,
    DoubleMoney,
    DoubleEnergy
};


public enum HOSearchMode
{ 
    Picture = 0,
    Silhouette = 1,
    Tint = 2,
    Word = 3,
    Anagram = 4,
    HalfBaked = 5,
    Mystery = 6,
    NegativeFilm = 7
};

/// <summary>
/// Normal is an alias with the same value as Drop, 0, and Flower continues from it as 1, then
/// Material 2, Clear 3, Cooking 4. Because two names share 0, ToString on that value may return
/// either name, while parsing either name yields 0.
/// </summary>
public enum Match3Mode
{
    Drop,
    Normal = Drop,
    Flower,
    Material,
    Clear,
    Cooking
}

/// <summary>
/// Booster is 0 and PetItem 6; Material is 5 here but 10 in RegularType, so an integer taken from
/// one enum does not carry over to the other.
/// </summary>
public enum StorageItemType
{
    Booster,
    Hint,
    WishlistItem,
    ItemCollection,
    EventItem,
    Material,
    PetItem
};

/// <summary>
/// Values are sparse, from 2 to 43 with gaps such as 3, 5 and 6, and none is 0; casting an integer
/// in a gap, or leaving a field unset, gives a value with no named member, for which Enum.IsDefined
/// returns false.
/// </summary>
public enum QuestFlagID
{
    MasteryStar = 2,
    Observe = 4,
    ItemCollection = 7,
    Storage = 8,
    HOCoin = 10,
    DailyQuest = 12,
    HOLogo = 14,
    Achievement = 15,
    DailyBonus = 16,
    Chest = 17,

    NPC = 21,

    M3Honey = 29,

    Cat = 35,

    Shop = 37,

    Solitaire = 43
};

/// <summary>
/// Every label carries an explicit number, running 0 through 109 without gaps, so reordering lines
/// changes nothing; a new label would take 110.
/// </summary>
public enum QuestTaskLabel
{
    JUMBLE_SALE_NO_TERMINATE_AT = 0,
    CUSTOMERS_MOOD = 1,

    DECOR_BUY = 2,

    OBSERVE_MODE = 3,
    USE_HINT_AT = 4,
    ITEM_DROP_AT = 5,
    STORAGE_VIEW = 6,
    ZOOM_IN = 7,
    ZOOM_OUT = 8,
    COIN_FIND = 9,
    ORI_LOGO = 10,

    ACHIEVEMENT_VIEW = 11,

    SHOP_BUY = 12,

    USE_HINT_AT_WHAT = 13,

    MASTERY_STAR_COUNT = 14,

    TRADE_ITEM_NPC = 15,

    SERVE_CUSTOMERS_AT = 16,
    STORAGE_EXPAND = 17,
    ITEM_COLLECTION_FIND = 18,

    CONSUME_ITEM = 19,

    BOOSTER_USE = 20,
    LOGIN_DAY_ROW = 21,

    COLLECT_HONEY = 22,

    DAILY_BONUS_GET = 23,
    TREASURE_CHEST_OPEN = 24,

    FACEBOOK_CONNECT = 25,

    DECOR_OWN_COUNT = 26,

    SYSTEM_SUGGESTGAME = 27,
    FACEBOOK_SHARE_LEVEL = 28,
    LEVEL_UP = 29,
    EARN_MONEY = 30,
    GATHER_MATERIALS = 31,
    FACEBOOK_INVITE = 32,
    BENJI_CHALLENGE = 33,
    FACEBOOK_VISIT = 34,
    SOCIAL_HELP = 35,
    ITEM_COLLECTION_COMPLETE = 36,
    JUMBLE_SALE_NOHINTS = 37,
    ITEM_COLLECTION_COLLECT = 38,
    ACHIEVEMENT_UNLOCK = 39,
    SYSTEM_RATING = 40,
    SELL_ITEMS_AT = 41,
    SERVICE_SPEED_AT = 42,
    DECOR_SET_OWN = 43,
    SATISFACTION_AT = 44,
    SOCIAL_GIFTING = 45,
    CHANGE_DECOR = 46,
    CHAIN_BONUS_AT = 47,
    PLAY_SOLITAIRE = 48,
    HARVEST_FLOWER = 49,
    ACHIEVEMENT_STAR = 50,
    FACEBOOK_SHARE_ACHIEVEMENT = 51,
    DAILY_QUEST_DONE = 52,
    DAILY_QUEST_COMPLETE = 53,
    DECOR_VARIANT = 54,
    FACEBOOK_SHARE_LEVELUP = 55,
    PLAY_M3COIN = 56,

    PLAY_TILECONNECT = 57,

    CHECK_VIP = 58,
    FIND_HALLOWEEN_CANDY = 59,
    COLLECT_HONEY_AMOUNT = 60,
    COMPLETE_CAT_COSTUME = 61,
    CONTRIBUTE = 62,
    CHECK_OUT_HALLOWEEN_IAP = 63,
    RYAN_HALLOWEEN_DECOR = 64,
    BEN_HALLOWEEN_DECOR = 65,
    MASTERY_STAR_AT = 66,
    COMPLETE_EMMA_COSTUME = 67,
    TRADE_HALOWEEN_CANDY = 68,
    TRADE_HONEY = 69,
    ITEM_DROP_SCENE_EVENT = 70,
    MASTERY_AT_EVENT= 71,
    TRADE_NAIL = 72,
    FIND_THANKSGIVING_SPICE = 73,
    TRADE_THANKSGIVING_SPICE = 74,
    TRY_THANKSGIVING_STATUE = 75,
    CHECK_OUT_THANKSGIVING_IAP = 76,
    SATISFACTION_EVENT = 77,
    HAPPY_FACE = 78,
    COIN_FIND_AT = 79,
    ORI_LOGO_AT = 80,
    JUMBLE_SALE_NOHINTS_AT = 81,
    ITEM_COLLECTION_GIVE = 82,
    FIND_CANDY_CANE = 83,
    HONEY_TRADE_MINIGAME = 84,
    VISIT_FRIENDS = 85,
    GIVE_CANDY_CANE = 86,
    TRADE_ITEM_WITH_STAR = 87,
    TRY_CHRISTMAS_TREE = 88,
    JUMBLE_SALE_EVENT_TYPE = 89,
    SOCIAL_SEND_ENERGY = 90, 
    SCREENSHOT_TAKE = 91,
    GET_COIN_MINIGAME_M3COIN = 92,
    TRY_CHRISTMAS_TREE_2 = 93,
    SCREENSHOT_SHARE = 94,
    ITEM_COLLECTION_CRAFT = 95,
    COLLECT_CHEST = 96,
    TRADE_WOOD = 97,
    TRADE_MAGNIFIER = 98,
    QUEST_COMPLETE = 99,
    SERVE_CUSTOMERS_NO_TERMINATE = 100,
    JUMBLE_SALE_SCENE = 101,
    BOOSTER_USE_COUNT = 102,
    REFILL_ENERGY = 103,
    FIND_VALENTINE_CHOCOLATE = 104,
    TRY_VALENTINE_TREE = 105,
    FB_LIKE = 106,
    REPUTATION_COUNT = 107,
    BOOSTER_USE_SPECIFIC_COUNT = 108,
    HINT_USE_SPECIFIC_COUNT = 109

};

public enum MiniDialogArrow
{
    AUTO, BOTTOM_LEFT, BOTTOM_RIGHT, TOP_LEFT, TOP_RIGHT
}

public enum DialogueID
{
    HOG_Tutorial_1,
    Game_Opening,
    Map_Tutorial,
    HOG_Tutorial_2,
    Decor_Tutorial_1,
    Decor_Tutorial_2,
    MaterialsM3_Tutorial,
    Mastery_Tutorial,
    Ryan_Events_1,
    Ryan_Events_2,
    PetEvent_1,
    PetEvent_2,
    PetEvent_3,
    Match3Hex_Tutorial,
    Solitaire_Tutorial,
    M3Drop_Tutorial,
    Onet_Tutorial,
    Storage_Tutorial,
    Hint_Purchase_Tutorial,
    Energy_Purchase_Tutorial,
    /// <summary>
    /// Sandwich_Tutorial aliases Energy_Purchase_Tutorial at 19, so IAP_Promo continues at 20, not
    /// 21, and Halloween_Intro is 22; ToString on 19 may return either alias name.
    /// </summary>
    Sandwich_Tutorial = Energy_Purchase_Tutorial,
    IAP_Promo,
    Hint_Promo,

    Halloween_Intro,
    Halloween_Costume,
    Halloween_Candy,
    Halloween_Tree,
    Halloween_EventComplete,

    Thanksgiving_Intro,
    Rory_Meetup,
    Complete_Rory_Task,
    Thanksgiving_Dinner,
    Thanksgiving_EventComplete,

    Christmas_Intro,
    Christmas_Ticket_Info,
    Christmas_Ending
}

public enum TipsLocation { SummaryHO, SummaryAll }

/// <summary>
/// AUTO is 0, the unset default; the other twelve positions count from TOP at 1 to RIGHT_BOTTOM at
/// 12.
/// </summary>
public enum TooltipArrow
{
    AUTO, TOP, TOP_LEFT, TOP_RIGHT, BOTTOM, BOTTOM_LEFT, BOTTOM_RIGHT, LEFT, LEFT_TOP, LEFT_BOTTOM, RIGHT, RIGHT_TOP, RIGHT_BOTTOM
}

public enum LimitedItemType
{
    Daily, Monthly, Forever, SeasonalEvent
};

public enum LimitedItemID
{
    ExpressPass2,
    RegularPass,
    MonthlyIAP1,
    MonthlyIAP2,
    MonthlyIAP3,
    HintPack1,
    HintPack2,
    HintPack3,
    Special_Booster_1,
    Special_Booster_2,
    WishlistItemPack,
    AnniversaryPack
};

/// <summary>
/// Cooldown slots number 0 to 26 in declaration order, with Energy at 0 as the unset default; blank
/// lines between groups do not affect the count, so TortoiseToken follows DailyBonus as 7.
/// </summary>
public enum CooldownID
{
    Energy,
    Ticket,
    SocialEnergy,
    Chest1,
    Chest2,
    Chest3,
    DailyBonus,

    TortoiseToken,
    PhoenixToken,

    FairyPendant,
    ManekiNeko,
    CoinBox,
    SheepToken,
    OwlToken,
    GraduationCap,
    FourLeafClover,

    TortoiseTokenRefill,
    PhoenixTokenRefill,

    DailyLimitedReset,
    MonthlyLimitedReset,

    UnlimitedEnergy,
    DoubleMaterials,
    DoubleMinigameReward,
    DoubleExp,
    ExpertTicket,
    DoubleMoney,
    DoubleEnergy
};

/// <summary>
/// Its only member, Gyl, is 0 and so also the value of any unassigned field of this type.
/// </summary>
public enum SpecialOfferButtonID
{
    Gyl
};

/// <summary>
/// ItemCollection is 0 here but 7 in QuestFlagID, and Solitaire is 14 here but 43 there, so
/// converting a feature to a quest flag must go by name, not number.
/// </summary>
public enum FeaturesID
{
    ItemCollection,
    Storage,
    HOCoin,
    HOLogo,
    ObserveMode,
    DailyQuest,
    Achievement,
    DailyBonus,
    Chest,
    NPC,
    Cat,
    Shop,
    M3Materials,
    M3Honey,
    Solitaire,
    Onet,
    M3Drop,
    SendMagnifier
};

/// <summary>
/// The six minigame entries take 0 to 5, so Mailbox = 6 continues the run without a gap; a seventh
/// minigame entry before Mailbox would also be 6 and collide with it. From Mailbox the rest count
/// on implicitly, ShopTab at 18 and IAPTreat at 31.
/// </summary>
public enum NotificationsID
{
	// Minigames
	MG_Material,
	MG_Honey,
	MG_Solitaire,
	MG_Onet,
    MG_DropCoin,
    Minigames,

    // Tabs
    Mailbox = 6, Achievement, Chest, DailyBonus, ItemCollection,
	DailyQuest, CheckInReward, 
	Blueprint1, Blueprint2, Blueprint3, MainQuest, Shop,

	// Shop Tabs
	ShopTab, MarketTab, Helper, Consumable, Booster, Crate, EventMarket, PromoMarket, Special, Money, Gem, Item, EventShop,
    IAPTreat
};

public enum SoundDuckingSetting
{
	DoNotDuck,
	OnlyDuckSFX,
	OnlyDuckMusic,
	DuckAll
}

public enum EmmaOutfitID
{
    Normal, Halloween, Christmas, Independence, Fall, SaintPatrick, NewYear
}

public enum MailType
{
    TITLE_NEWS = 0,
    SOCIAL_HELP = 1,
    APPREQUEST_ITEMS = 2,
    REFERRAL = 3,
    IAP_TREAT = 4
}

public enum RewardedAdsType
{
    GetLifes, GetGems, GetGoOn
}

/// <summary>
/// The day in each name is not its value: Day1 is 0 and Day14 is 3; EnergyFull follows the blank
/// line as 5.
/// </summary>
public enum LocalNotificationID
{
    Day1,
    Day3,
    Day6,
    Day14,
    Day29,

    EnergyFull,
    TicketFull,
    ChestUnlocked,
    DailyBonusAvailable
}

public enum SoundPocketType
{
    Additive, Subtractive
}
