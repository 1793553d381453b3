/*
 * Holds compile-time string constants shared across the game: resource keys, text and store links
 * for social sharing, and the names sent as analytics events and screens. Because they are const,
 * each value is inlined into the code that uses it, so a changed value reaches only code that is
 * rebuilt.
 */
using UnityEngine;

public class Constants
{
    // resources
    public const string MONEY = "money";
    public const string GEM = "gem";

    // social
    public const string HM4_TITLE = "Home Makeover 4";
    /// <summary>
    /// Tags are separated by single spaces in one string, so it can be appended as is to share
    /// text.
    /// </summary>
    public const string HM4_HASHTAG = "#homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
    public const string HM4_STORE_LINK_ANDROID = "market://details?id=air.com.meldazo.hmfourfree";
    public const string HM4_STORE_LINK_IOS = "itms-apps://itunes.apple.com/app/home-makeover-4-hidden-object/id1207153773";
    public const string MORE_GAMES_LINK_ANDROID = "market://details?id=com.meldazo.homedesigner";

    // googleanalytics event
    // for purchases
    public const string GA_MONEY = "Money";
    public const string GA_GEM = "Gem";
    public const string GA_ENERGY = "Energy";
    public const string GA_TICKET = "Ticket";
    public const string GA_WOOD = "Wood";
    public const string GA_NAIL = "Nail";
    public const string GA_BRICK = "Brick";
    public const string GA_PAINT = "Paint";
    public const string GA_IRON = "Iron";
    public const string GA_BOOSTER = "Booster";
    public const string GA_PLAY = "Play";
    public const string GA_SKIP = "Skip";
    public const string GA_DECOR = "Decor";
    public const string GA_BLUEPRINT = "Blueprint";
    public const string GA_TRADE = "Trade";
    public const string GA_IAP = "IAP";
    public const string GA_STORAGE = "Storage";
    public const string GA_PETNAME = "PetName";
    public const string GA_HELPER = "Helper";
    public const string GA_REWARD = "Reward";
    public const string GA_SELL = "Sell";
    // is used for both purchases and minigames
    public const string GA_HOGAME = "HOGame";
    public const string GA_M3GAME = "M3Game";
    public const string GA_M3HEXGAME = "M3HexGame";
    public const string GA_SOLITAIREGAME = "SolitaireGame";
    public const string GA_ONETGAME = "OnetGame";

    // google analytics screen
    public const string GA_TUTORIAL = "Tutorial";
    public const string GA_PREFERENCE = "Preferences";
    public const string GA_EVENTS = "Events";
    public const string GA_FRIENDDECOR = "FriendDecor";
    public const string GA_STORE = "Store";
    public const string GA_FBACCOUNT = "FBAccount";
    public const string GA_MUSIC = "Music";
    public const string GA_SOUND = "Sound";
    public const string GA_CHEST = "Chest";
    public const string GA_ACHIEVEMENT = "Achievement";
    public const string GA_MINIGAME = "Minigame";

    /// <summary>
    /// Some of these values contain spaces and differ from their constant names, so code that
    /// builds keys from them cannot assume single words.
    /// </summary>
    public const string GA_MATERIALS = "Materials";
    public const string GA_HONEY = "Honey";
    public const string GA_SOLITAIRE = "Solitaire";
    public const string GA_ONET = "Tiles Connect";
    public const string GA_DROPCOIN = "Drop Coin";
}
