/*
 * Holds the game's shared configuration as static members, so no instance is ever needed. The
 * const strings hold service identifiers and keys. The static bools, ints and achievement array
 * act as switches and values that other code reads. Because none of them is readonly, any code can
 * change them at runtime, and every reader then sees the change.
 */
namespace Elvevan.HM4
{
    using UnityEngine;

    public class Settings
    {
        /// <summary>
        /// A const is copied into any other assembly that uses it when that assembly is compiled,
        /// so a changed value reaches it only after it is rebuilt.
        /// </summary>
        public const string FB_APP_ID = "Set this in Facebook -> Edit Settings -> App Id";
        public const string GOOGLE_APP_ID = "Set this in Window -> Stan's Asset -> Android Native -> Edit Settings -> Play Service API Settings -> App ID";
        public const string HM4_FACEBOOK_PAGE_URL = "https://gamepage.example/";
        public const string FB_SEND_ITEM_OBJECT_ID = "YOUR_FB_SEND_ITEM_OBJECT_ID";
        public const string GOOGLE_APPLICATION_ID = "YOUR_GOOGLE_APPLICATION_ID";
        public const string GOOGLE_LEADERBOARD_ID = "YOUR_GOOGLE_LEADERBOARD_ID";
        public const string APPSFLYER_DEV_KEY_AND = "YOUR_APPSFLYER_DEV_KEY_ANDROID";
        public const string APPSFLYER_DEV_KEY_IOS = "YOUR_APPSFLYER_DEV_KEY_IOS";

        /// <summary>
        /// These are plain static fields with no locking, so a runtime write is shared
        /// process-wide.
        /// </summary>
        public static bool showDebugPanel = true;
        public static bool showTutorials = true;
        public static bool unlockAllFeatures = false;
        public static bool testIapAndAds = false;
        public static bool enablePurchaseCoins = true;
        public static bool enableCrossPromo = true;
        public static int totalAvailableScenes = 20;
        public static int gemToMoneyValue = 100;

        public static bool enableLeaderboardBtn = false;
        public static bool enableMoregamesBtn = true;
        public static bool enableQuitBtn = true;

        /// <summary>
        /// Holds ten entries, so valid indexes run 0 through 9. The reference and each element can
        /// also be replaced at runtime.
        /// </summary>
        public static string[] ACHIEVEMENT_ID_IN_GOOGLE_PLAY = new string[]
        {
            "YOUR_ACHIEVEMENT_ID_1",
            "YOUR_ACHIEVEMENT_ID_2",
            "YOUR_ACHIEVEMENT_ID_3",
            "YOUR_ACHIEVEMENT_ID_4",
            "YOUR_ACHIEVEMENT_ID_5",
            "YOUR_ACHIEVEMENT_ID_6",
            "YOUR_ACHIEVEMENT_ID_7",
            "YOUR_ACHIEVEMENT_ID_8",
            "YOUR_ACHIEVEMENT_ID_9",
            "YOUR_ACHIEVEMENT_ID_10",
        };
    }
}
