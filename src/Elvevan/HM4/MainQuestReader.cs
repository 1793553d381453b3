/*
 * Turns quest definitions stored as JSON into runtime quest objects. GenerateQuestListFromText
 * splits one combined document into a JSON string per quest number, and adds to each a
 * "chainToQuests" array naming the quests that require it. Assigning that dictionary to questList
 * also records which quests have no quest prerequisites. GetQuest parses one stored string on
 * demand, and CreateQuest builds a MainQuest from it, attaching requirements from the
 * "requirement" object. CreateQuest hands each task and reward entry to CreateTask and
 * CreateReward, which map a label or type to a concrete class wired to managers on Core, and
 * return null for entries they cannot build.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
	/// <summary>
	/// Serves quests to the quest system through IQuestProvider. It keeps only JSON strings and
	/// parses them each time a quest is requested, so every GetQuest call returns a new MainQuest.
	/// </summary>
	public class MainQuestReader : IQuestProvider
	{
		/// <summary>
		/// Quest JSON strings keyed by quest number ("no"). It is filled only through the questList
		/// setter, so initialQuestsNumbers stays in step with it.
		/// </summary>
		Dictionary<int, string> _questList;
		/// <summary>
		/// Setting this property replaces initialQuestsNumbers with a new list. That list holds the
		/// keys whose "requirement.quest" array is empty. For example, if quest 1 has no required
		/// quests and quest 2 requires [1], the list becomes [1]. Every value must be parseable
		/// JSON, because each one is parsed here once.
		/// </summary>
		public Dictionary<int, string> questList
		{
			get{ return _questList;}
			set {
				_questList = value;
				initialQuestsNumbers = new List<int>();
				foreach(KeyValuePair<int, string> item in _questList)
				{
					JSONNode jsonValue = JSON.Parse(item.Value);
					if (jsonValue ["requirement"] ["quest"].AsArray.Count == 0) {
						initialQuestsNumbers.Add (item.Key);
					}
				}
			}
		}

		/// <summary>
		/// Quests that can be offered with no earlier quest claimed. It is rebuilt on every
		/// assignment to questList, so callers holding the old list do not see the new contents.
		/// </summary>
		public List<int> initialQuestsNumbers;

		/// <summary>
		/// Starts with no quests. Callers assign questList, usually from GenerateQuestListFromText,
		/// before asking for quests.
		/// </summary>
		public MainQuestReader()
		{
			questList = new Dictionary<int, string> ();
			initialQuestsNumbers = new List<int> ();
		}


		/// <summary>
		/// Builds the per-quest string dictionary in two passes. The first pass indexes the nodes
		/// by "no" and inverts the prerequisites. For example, if quests 2 and 3 both list 1 under
		/// requirement.quest, questRequirement[1] becomes [2, 3]. The second pass needs the full
		/// inverted map, so it runs after the first pass ends. It writes that map into each node as
		/// "chainToQuests" and then serialises the node.
		/// </summary>
		public static Dictionary<int, string> GenerateQuestListFromText(string fullQuestsText)
		{
			Dictionary<int, JSONNode> questNodesDict = new Dictionary<int, JSONNode> ();
			Dictionary<int, string> questStringsDict = new Dictionary<int, string> ();
			Dictionary<int, List<int> > questRequirement = new Dictionary<int, List<int>> ();
			var jsondata = JSON.Parse (fullQuestsText);
			int questCount = jsondata ["quest"].AsArray.Count;


			// If two entries share a "no", the later node replaces the earlier one in
			// questNodesDict. The prerequisite links already recorded from the earlier entry are
			// kept.
			for (int i = 0; i < questCount; i++) {
				int index = jsondata["quest"][i]["no"].AsInt;
				questNodesDict [index] =  jsondata["quest"][i];
				JSONArray requirementArray = questNodesDict [index] ["requirement"] ["quest"].AsArray;
				foreach (JSONNode requirementNode in requirementArray) {
					int requiredQuestNumber = requirementNode.AsInt;
					// The key here is the required quest, not the current one. Numbers that no
					// quest in the file defines still get a list, but the second pass never reads
					// it.
					if (!questRequirement.ContainsKey (requiredQuestNumber)) {
						questRequirement [requiredQuestNumber] = new List<int> ();
					}
					questRequirement [requiredQuestNumber].Add (index);
				}

			}

			foreach (JSONNode questNode in questNodesDict.Values) {
				// The array is added to every node, including quests that nothing chains to.
				// CreateQuest can then read "chainToQuests" without a separate case for those
				// quests.
				questNode.Add ("chainToQuests", new JSONArray ());
				int questNumber = questNode ["no"].AsInt;
				if (questRequirement.ContainsKey(questNumber)) {
					foreach (int idx in questRequirement[questNumber]) {
						// In SimpleJSON, assigning at index -1 appends to the array. The chain
						// order therefore follows the order in which the requiring quests appear
						// in the source text.
						questNode ["chainToQuests"] [-1] = idx;
					}
				}
				questStringsDict [questNumber] = questNode.ToString ();
			}
			return questStringsDict;
		}

		#region IQuestProvider implementation

		/// <summary>
		/// Copies the keys into a new list, so a caller can change the result without touching
		/// questList. The order is the dictionary's enumeration order.
		/// </summary>
		public List<int> GetQuestNumbers ()
		{
			List<int> questNumbers = new List<int> ();
			foreach (int questNo in questList.Keys)
			{
				questNumbers.Add (questNo);
			}
			return questNumbers;
		}
		/// <summary>
		/// Returns the field itself rather than a copy, so changes a caller makes to the list show
		/// up here too.
		/// </summary>
		public List<int> GetInitialQuestNumbers(){
			return initialQuestsNumbers;
		}

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException when no quest has this number.
		/// </summary>
		public Quest GetQuest (int no)
		{
			return CreateQuest (questList [no]);
		}

		#endregion



		#region CreateQuest

		/// <summary>
		/// Convenience overload: parses the string and builds the quest from the resulting node.
		/// </summary>
		public static MainQuest CreateQuest (string questString)
		{
			return CreateQuest (JSON.Parse (questString));
		}

		/// <summary>
		/// Reads fields through SimpleJSON's explicit casts, so a missing field becomes that cast's
		/// default and no exception is thrown. Each kind of requirement is added only when its
		/// field holds a value that counts as set. Task and reward entries that cannot be built are
		/// written to standard error and left out, so the quest may end up with fewer tasks or
		/// rewards than its JSON lists.
		/// </summary>
		public static MainQuest CreateQuest (JSONNode questNode)
		{
			MainQuest quest = new MainQuest ((int) questNode["no"], (string) questNode ["questName"]) { 
				charName = (string) questNode["charName"],
				descriptionText  = (string) questNode["text"],
				completeText  = (string) questNode["completeText"],
				skipGem = (int) questNode["skipGem"]
			};
			//handle requirements

			JSONArray questArray = questNode ["requirement"] ["quest"].AsArray;
			// Adds one QuestClaimedQuestRequirement per listed quest number. All of them check
			// against the shared questManager.
			foreach (JSONNode questNumberNode  in questArray) {
				quest.addRequirement (new QuestClaimedQuestRequirement ((int) questNumberNode, Singleton<Core>.Instance.questManager));
			}

			// The null test depends on SimpleJSON treating a missing key as equal to null, and -1
			// marks "no event". The stored number is one-based while the requirement receives it
			// minus one; for example, "event": 5 yields index 4.
			int eventNumber = (questNode ["requirement"] ["event"] != null) ? questNode ["requirement"] ["event"].AsInt : -1;
			if (eventNumber != -1) {
				quest.addRequirement (new DialogEventQuestRequirement (eventNumber - 1, Core.Instance.dialogueManager));
			}

			// Any nonzero star value adds the requirement, negative values included. The level and
			// spending checks below accept only values greater than zero.
			int starValue = questNode["requirement"]["masteryStar"].AsInt;
			if( starValue != 0 )
			{
				quest.addRequirement(new MasteryStarCountQuestRequirement(starValue, Core.Instance.hoGameplayManager));
			}


			int gameLevel = questNode["requirement"]["gameLevel"].AsInt;
			if( gameLevel > 0)
			{
				quest.addRequirement(new GameLevelQuestRequirement(gameLevel, Core.Instance.hoGameplayManager));
			}

			int playerLevel = questNode ["requirement"] ["playerLevel"].AsInt;
			if(playerLevel > 0)
			{
				quest.addRequirement(new LevelQuestRequirement(playerLevel,Core.Instance.expManager));
			}

			// Spending is read as a float so fractional amounts are kept. An absent field reads as
			// 0 and adds no requirement.
			float iapSpending = questNode ["requirement"] ["iapSpending"].AsFloat;
			if (iapSpending > 0) {
				quest.addRequirement (new InAppPurchaseQuestRequirement(iapSpending, Core.Instance.vipRewardManager));
			}
			var taskNodes = questNode ["tasks"].AsArray;
			foreach( JSONNode taskNode in taskNodes)
			{
				IQuestTask theTask = CreateTask (taskNode);
				if (theTask != null) {
					quest.addTask (theTask);
				} else {
					Console.Error.WriteLine ("Warning, quest task tidak tercipta :  " + taskNode.ToString ());
				}
			}

			var rewardNodes = questNode["rewards"].AsArray;
			foreach ( JSONNode rewardNode in rewardNodes)
			{
				IQuestReward theReward = CreateReward (rewardNode);
				if (theReward != null) {
					quest.AddReward (theReward);
				} else {
					Console.Error.WriteLine ("Warning, quest reward tidak tercipta :  " + rewardNode.ToString ());
				}
			}
			// "chainToQuests" is only present in strings produced by GenerateQuestListFromText.
			// Other sources give the quest no chained quests.
			foreach( JSONNode chainNode in questNode["chainToQuests"].AsArray)
			{
				quest.chainToQuests.Add (chainNode.AsInt);
			}
			return quest;
		}

		#endregion


		#region CreateTask
		/// <summary>
		/// Chooses a task class from the "label" string and builds it from the other fields,
		/// passing in the Core manager or message bus it observes. The description is copied onto
		/// every task built here. The method returns null when the task is blocked on this device,
		/// when the label is unknown or is ITEM_COLLECTION_COUNT, or when a single-item case gets
		/// more than one item.
		/// </summary>
		public static IQuestTask CreateTask(JSONNode task){
			IQuestTask resultTask = null;
			// "block_on_device" is a comma-separated list of platforms. An absent key becomes an
			// empty string, so the list holds one empty entry and nothing is blocked.
			string blockedDeviceString = task ["block_on_device"];
			if (blockedDeviceString == null) {
				blockedDeviceString = string.Empty;
			}
			blockedDeviceString = blockedDeviceString.ToLower ();
			// The entries are lowercased but not trimmed. "iOS,Android" therefore blocks, while
			// "iOS, Android" gives " android", which does not match.
			List<string> blockOnDevices = new List<string>(blockedDeviceString.Split (new char[]{ ',' }));
			if (blockOnDevices.Contains ("android")) {
				if (Debug.isDebugBuild) {
					Debug.LogWarning ("MainQuestReader: CreateQuest(), block task " + task["label"] + ":" + task["description"] + " on this platform");
				}
				return null;
			}

			// The JSONNode arguments below rely on SimpleJSON's implicit conversions to int and
			// string. A missing "target" or "scene" value becomes that conversion's default.
			switch (task ["label"].Value) {
			case "JUMBLE_SALE_AT":
				resultTask = new JumbleSaleAtQuestTask (
					HOUtilities.GetHOSceneIdxFromName (task["scene"])
					, task["target"]
					, Singleton<Core>.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "MASTERY_STAR_AT":
				resultTask = new MasteryStarCountQuestTask(
					HOUtilities.GetHOSceneIdxFromName (task["scene"])
					, task["target"]
					, Singleton<Core>.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "SELL_ITEMS_AT":
				resultTask = new SellItemsQuestTask (
					HOUtilities.GetHOSceneIdxFromName (task ["scene"])
					, task ["target"]
					, Core.Instance.hoGameplayManager){ description = task ["description"] };
				break;
			case "OBSERVE_MODE":
				resultTask = new ObserveModeQuestTask (Core.Instance.decorManager){ description = task ["description"] };
				break;
			case "USE_HINT_AT":
			// These three labels share one rule. No items gives a general count task with an empty
			// item name. Exactly one item gives a task for that item's name and value. Two or more
			// items leave resultTask null.
			case "USE_HINT_AT_WHAT":
			case "HINT_USE_SPECIFIC_COUNT":
				if (task ["items"].AsArray.Count == 0) {
					resultTask = new HintUseQuestTask (string.Empty, task ["target"], Core.Instance.amuletsManager){ description = task ["description"] };
				} else if (task ["items"].AsArray.Count > 0) {
					JSONArray jarray = task ["items"].AsArray;
					if (jarray.Count == 1) {
						string itemString = jarray [0] ["name"];
						int itemValue = jarray [0] ["value"];
						resultTask = new HintUseQuestTask (itemString, itemValue, Singleton<Core>.Instance.amuletsManager){ description = task ["description"] };
					}
				}
				break;
			case "DECOR_BUY":
				resultTask = new DecorOwnCountQuestTask (DecorManager.GetDecorCategoryIdxFromName (task["decor"])
					, task["target"], Core.Instance.decorManager){ description = task["description"]};
				break;
			case "DECOR_OWN_COUNT":
				resultTask = new DecorOwnCountQuestTask (task["target"], Core.Instance.decorManager){ description = task["description"]};
				break;
			case "ORI_LOGO_AT":
				resultTask = new OriLogoFoundQuestTask (HOUtilities.GetHOSceneIdxFromName (task["scene"]), task["target"], Singleton<Core>.Instance.messageBus){ description = task["description"]};
				break;
			case "ACHIEVEMENT_VIEW":
				resultTask = new AchievementViewQuestTask (Core.Instance.decorManager){ description = task["description"]};
				break;
			case "DAILY_BONUS_GET":
				resultTask = new DailyBonusClaimedQuestTask (Singleton<Core>.Instance.messageBus){ description = task["description"]};
				break;
			case "ITEM_DROP_AT":
				resultTask = new ItemCollectionFindQuestTask (
					HOUtilities.GetHOSceneIdxFromName(task["scene"])
					, task["name"]
					, task["target"]
					, Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "STORAGE_VIEW":
				resultTask = new StorageOpenedQuestTask (Core.Instance.storageManager){ description = task["description"]};
				break;
			case "ZOOM_IN":
				resultTask = new ZoomQuestTask (Core.Instance.decorManager){ description = task["description"]};
				break;
			case "COIN_FIND_AT":
				resultTask = new CoinFindQuestTask (task["target"], Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "DAILY_QUEST_COMPLETE":
				resultTask = new QuestNoCompletionQuestTask (task["target"], 3, Core.Instance.dailyQuestManager){ description = task["description"]};
				break;
			case "DAILY_QUEST_DONE":
				resultTask = new AnyQuestCompletionQuestTask (Core.Instance.dailyQuestManager){ description = task["description"]};
				break;
			case "TREASURE_CHEST_OPEN":
				resultTask = new TreasureChestOpenedQuestTask (task["target"], Core.Instance.chestManager){ description = task["description"]};
				break;
			case "MASTERY_STAR_COUNT":
				resultTask = new MasteryStarCountQuestTask (task["target"].AsInt, Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "SERVE_CUSTOMERS_AT":
				resultTask = new ServeCustomerQuestTask (HOUtilities.GetHOSceneIdxFromName (task["scene"]), task["target"], Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "TRADE_ITEM_NPC":
				resultTask = new TradeCountQuestTask (task["target"].AsInt, Core.Instance.tradeManager){ description = task["description"]};
				break;
			case "STORAGE_EXPAND":
				resultTask = new StorageExpandedQuestTask (Core.Instance.storageManager){ description = task["description"]};
				break;
			case "ITEM_COLLECTION_FIND":

				// A non-empty "items" array produces a grouped task with one child per item. Every
				// child uses the parent's scene, and only the group gets the description. Without
				// items, a single task is built from "name" and "target".
				var itemCollectionListNode = task["items"].AsArray;
				if(itemCollectionListNode.Count > 0)
				{
					var temp = new GroupedItemCollectionFindQuestTask{ description = task["description"]};
					foreach(JSONNode itemCollectionNode in itemCollectionListNode)
					{
						temp.AddTask(new ItemCollectionFindQuestTask (
							HOUtilities.GetHOSceneIdxFromName(task["scene"])
							, itemCollectionNode["name"]
							, itemCollectionNode["value"]
							, Core.Instance.hoGameplayManager));

					}
					resultTask = temp;

				}else{
					resultTask = new ItemCollectionFindQuestTask (
						HOUtilities.GetHOSceneIdxFromName(task["scene"])
						, task["name"]
						, task["target"]
						, Core.Instance.hoGameplayManager){ description = task["description"]};
				}
				break;
			case "ITEM_COLLECTION_OWN":
				// Follows the same group-or-single pattern as ITEM_COLLECTION_FIND. Each child
				// checks both storageManager and hoGameplayManager.
				var itemOwnCollectionListNode = task["items"].AsArray;
				if(itemOwnCollectionListNode.Count > 0)
				{
					var temp = new GroupedItemCollectionOwnQuestTask{ description = task["description"]};
					foreach(JSONNode itemCollectionNode in itemOwnCollectionListNode)
					{
						temp.AddTask(new ItemCollectionOwnQuestTask(itemCollectionNode["name"], itemCollectionNode["value"], Core.Instance.storageManager, Core.Instance.hoGameplayManager));
					}
					resultTask = temp;
				}else{
					resultTask = new ItemCollectionOwnQuestTask (
						task["name"]
						, task["target"]
						, Core.Instance.storageManager
						, Core.Instance.hoGameplayManager){ description = task["description"]};
				}


				break;
			case "ITEM_COLLECTION_COMPLETE":
			case "ITEM_COLLECTION_CRAFT":
				var itemCraftCollectionListNode = task["items"].AsArray;
				// A single item named "any" gives one craft task. Any other list gives a group
				// whose overall goal comes from "target", with one child per listed collection.
				if(itemCraftCollectionListNode[0]["name"] == "any" && itemCraftCollectionListNode.Count == 1)
				{
					resultTask = new ItemCollectionCraftQuestTask (
						itemCraftCollectionListNode[0]["name"]
						, itemCraftCollectionListNode[0]["value"]
						, Core.Instance.itemCollectionManager){ description = task["description"]};
				}
				else
				{
					var temp = new GroupedItemCollectionCraftQuestTask(task["target"]){ description = task["description"]};
					foreach(JSONNode itemCollectionNode in itemCraftCollectionListNode)
					{
						temp.AddTask(new ItemCollectionCraftQuestTask(itemCollectionNode["name"], itemCollectionNode["value"], Core.Instance.itemCollectionManager));
					}
					resultTask = temp;
				}
				break;
			case "BOOSTER_USE":
			case "BOOSTER_USE_COUNT":
			case "BOOSTER_USE_SPECIFIC_COUNT":
				// Same split as the hint labels: no items, exactly one item, or no task when two
				// or more items are listed.
				if (task ["items"].AsArray.Count == 0) {
					resultTask = new BoosterUseQuestTask (task ["target"], Core.Instance.amuletsManager){ description = task ["description"] };
				} else if (task ["items"].AsArray.Count > 0) {
					JSONArray jarray = task ["items"].AsArray;
					if (jarray.Count == 1) {
						string itemString = jarray [0] ["name"];
						int itemValue = jarray [0] ["value"];
						resultTask = new BoosterUseQuestTask (itemString, itemValue, Core.Instance.amuletsManager){ description = task ["description"] };
					}
				}
				break;
			case "LOGIN_DAY_ROW":
				resultTask = new LoginToGameCountQuestTask (task["target"]){ description = task["description"]};
				break;
			case "COLLECT_HONEY":
				resultTask = new CollectHoneyQuestTask (task["target"], Singleton<Core>.Instance.messageBus){ description = task["description"]};
				break;
			case "CHAIN_BONUS_AT":
				resultTask = new ChainBonusCountQuestTask (HOUtilities.GetHOSceneIdxFromName (task["scene"]), task["target"], Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "SHOP_BUY":
				// Same split again, here for shop purchases watched through the message bus.
				if (task ["items"].AsArray.Count == 0) {
					resultTask = new ShopBuyQuestTask (task ["target"], Core.Instance.messageBus){ description = task ["description"] };
				} else if (task ["items"].AsArray.Count > 0) {
					JSONArray jarray = task ["items"].AsArray;
					if (jarray.Count == 1) {
						string itemString = jarray [0] ["name"];
						int itemValue = jarray [0] ["value"];
						resultTask = new ShopBuyQuestTask (itemString, itemValue, Core.Instance.messageBus){ description = task ["description"] };
					}
				}
				break;
			case "SATISFACTION_AT":
				resultTask = new SatisfactionAtQuestTask (HOUtilities.GetHOSceneIdxFromName (task["scene"]), task["target"], 1, Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "FACEBOOK_CONNECT":
				resultTask = new FacebookConnectQuestTask (Core.Instance.facebookManager){ description = task["description"]};
				break;
			// Recognised but no task is built, so CreateQuest logs it and leaves it out.
			case "ITEM_COLLECTION_COUNT":
				break;
			case "PLAY_SOLITAIRE":
				resultTask = new SolitairePlayQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "PLAY_SOLITAIRE_WIN":
				resultTask = new SolitaireWinQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "FACEBOOK_SHARE_LEVEL":
				resultTask = new ShareHOPlayQuestTask (Core.Instance.facebookManager){ description = task["description"]};
				break;
			case "FACEBOOK_SHARE_LEVELUP":
				resultTask = new ShareLevelQuestTask (Core.Instance.facebookManager){ description = task["description"]};
				break;
			case "FACEBOOK_SHARE_ACHIEVEMENT":
				resultTask = new ShareAchievementQuestTask (Core.Instance.facebookManager){ description = task["description"]};
				break;
			case "FACEBOOK_VISIT":
				string charNameString = string.Empty;
				// Only the two listed characters map to fixed identifiers. Any other "character"
				// value passes an empty string.
				switch(task ["character"].Value)
				{
				case "MAYOR":
					charNameString = "4FD14DA647EC7FAD";
					break;
				case "CHARLENE":
					charNameString = "C6F620EAEFC33038";
					break;
				}
				resultTask = new VisitPlayerQuestTask (charNameString, Core.Instance.messageBus){ description = task["description"]};
				break;
			case "VISIT_PLAYER":
				// VISIT_PLAYER and VISIT_FRIENDS build identical tasks from the same arguments.
				resultTask = new VisitPlayerQuestTask (true, task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "VISIT_FRIENDS":
				resultTask = new VisitPlayerQuestTask (true, task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "FACEBOOK_INVITE":
				resultTask = new FacebookInviteQuestTask (task["target"], Core.Instance.facebookManager){ description = task["description"]};
				break;
			case "CHANGE_DECOR":
				resultTask = new ChangeDecorQuestTask (DecorManager.GetDecorCategoryIdxFromName (task["decor"]), Core.Instance.decorManager){ description = task["description"]};
				break;
			case "LEVEL_UP":
				resultTask = new LevelUpQuestTask (Core.Instance.expManager){ description = task["description"]};
				break;
			case "EARN_MONEY":
				resultTask = new EarnMoneyQuestTask (task["target"], Core.Instance.coinsManager){ description = task["description"]};
				break;
			case "GATHER_MATERIALS":
				resultTask = new GatherMaterialsQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "DECOR_SET_OWN":
				resultTask = new DecorSetOwnQuestTask (task["target"], Core.Instance.decorManager){ description = task["description"]};
				break;
			case "HARVEST_FLOWER":
				resultTask = new HarvestFlowerQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SOCIAL_HELP":
				resultTask = new SocialHelpQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SOCIAL_SEND_ENERGY":
				// The three SOCIAL_ labels share SocialHelpQuestTask. SOCIAL_SEND_ENERGY and
				// SOCIAL_GIFTING add a string naming what was sent, while SOCIAL_HELP uses the
				// constructor without it.
				resultTask = new SocialHelpQuestTask (task["target"], "energy", Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SOCIAL_GIFTING":
				resultTask = new SocialHelpQuestTask (task["target"], "wishlist_items", Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SCREENSHOT_SHARE":
				resultTask = new ScreenshotSharedQuestTask (Core.Instance.facebookManager){ description = task["description"]};
				break;
			case "SCREENSHOT_TAKE":
				resultTask = new ScreenshotTakenQuestTask (Core.Instance.screenshot){ description = task["description"]};
				break;
			case "JUMBLE_SALE_NOHINTS":
				resultTask = new JumbleSaleWithNoHintQuestTask (
					HOUtilities.GetHOSceneIdxFromName (task["scene"])
					, task["target"]
					, Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "FB_LIKE":
				// The lambda captures the task node and reads "url" only when the button is
				// pressed, not while the quest is being built.
				Action fbLikeAction = () =>{
					Application.OpenURL (task ["url"]);
				};
				// Falls back to a fixed label when the localization lookup returns null or empty
				// text.
				string fbLikeText = Lean.Localization.LeanLocalization.GetTranslationText ("click_here");

				if (string.IsNullOrEmpty (fbLikeText)) {
					fbLikeText = "Click Here";
				}
				// The button key joins the JSON text of "label" and "url". Two tasks with the same
				// label and URL therefore share a key.
				resultTask = new ClickedButtonQuestTask (fbLikeAction, fbLikeText, task["label"].ToString()+task["url"].ToString() , Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SYSTEM_SUGGESTGAME":
				// Built the same way as FB_LIKE: it opens the task's "url" when clicked and uses
				// the label plus URL as the key.
				Action suggestGamesAction = () =>{
					Application.OpenURL (task ["url"]);
				};
				string suggestGameText = Lean.Localization.LeanLocalization.GetTranslationText ("click_here");
				if (string.IsNullOrEmpty (suggestGameText)) {
					suggestGameText = "Click Here";
				}
				resultTask = new ClickedButtonQuestTask (suggestGamesAction, suggestGameText, task["label"].ToString()+task["url"].ToString() , Core.Instance.messageBus){ description = task["description"]};
				break;
			case "ACHIEVEMENT_STAR":
				resultTask = new AchievementStarCountQuestTask (task["target"], Core.Instance.achievementsManager){ description = task["description"]};
				break;
			case "SYSTEM_RATING":

				// Unlike the URL buttons, this action opens the review window, and the task uses
				// the fixed key "RATE_APP".
				Action rateAppAction = () =>{
					Core.Instance.windowManager.ShowWindow("AllScene/WReviewApp", null, true, null);
				};
				string feedbackFormText = Lean.Localization.LeanLocalization.GetTranslationText ("click_here");
				if (string.IsNullOrEmpty (feedbackFormText)) {
					feedbackFormText = "Click Here";
				}
				resultTask = new ClickedButtonQuestTask (rateAppAction, feedbackFormText, "RATE_APP", Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SERVICE_SPEED_AT":
				resultTask = new ServiceSpeedQuestTask(HOUtilities.GetHOSceneIdxFromName (task["scene"]), task["target"], 1, Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "DECOR_VARIANT":
				resultTask = new DecorOwnCountQuestTask(DecorManager.GetDecorCategoryIdxFromName (task["decor"]), task["target"], Core.Instance.decorManager){ description = task["description"]};
				break;
			case "ACHIEVEMENT_UNLOCK":
				resultTask = new AchievementUnlockedCountQuestTask (task["target"], Core.Instance.achievementsManager){ description = task["description"]};
				break;
			case "JUMBLE_SALE_NO_TERMINATE_AT":
				resultTask = new JumbleSaleNoTerminateQuestTask (HOUtilities.GetHOSceneIdxFromName(task["scene"]), task["target"], Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "PLAY_M3COIN":
				resultTask = new Match3CoinPlayQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "M3_DROPCOIN":
				resultTask = new Match3CoinDroppedInOneGoQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "PLAY_TILECONNECT":
				resultTask = new OnetPlayQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "CHECK_VIP":
				resultTask = new VipCheckoutQuestTask (Core.Instance.vipRewardManager){ description = task["description"]};
				break;
			case "HONEY_TRADE_GEM":
				resultTask = new HoneyTradeGemQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "CONTRIBUTE":
				List<RegularData> itemsToContribute = new List<RegularData> ();
				foreach(JSONNode contributeNode in task["items"].AsArray)
				{
					// Each item is formatted as "value name" before parsing, and only the first
					// parsed entry is kept. For example, value 5 and name "wood" give "5 wood". An
					// empty items array gives a contribute task with an empty list.
					RegularData regularData = Utilities.ParseRegular ((string)contributeNode ["value"]+" "+(string)contributeNode ["name"], ParseRegularFormat.NormalWithAmount)[0];
					itemsToContribute.Add (regularData);
				}
				resultTask = new ContributeQuestTask (itemsToContribute){ description = task["description"]};
				break;
			case "M3COIN_DROP":
				resultTask = new Match3CoinDroppedQuestTask (task["target"], Core.Instance.messageBus){ description = task["description"]};
				break;
			case "SERVE_CUSTOMERS_NO_TERMINATE":
				resultTask = new ServeCustomerNoTerminateQuestTask (HOUtilities.GetHOSceneIdxFromName(task["scene"]), task["target"], Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "JUMBLE_SALE_SCENE":
				resultTask = new JumbleSaleAtDifferentScenesQuestTask (task["target"], Core.Instance.hoGameplayManager){ description = task["description"]};
				break;
			case "REFILL_ENERGY":
				resultTask = new BoosterRefillEnergyQuestTask(task["target"], Core.Instance.amuletsManager){ description = task["description"]};
				break;
			case "ITEM_COLLECTION_COLLECT":
				resultTask = new ItemCollectorQuestTask (task["target"], Core.Instance.storageManager){ description = task["description"]};
				break;
			case "REPUTATION_COUNT":
				resultTask = new InfluenceCountQuestTask(task["target"], Core.Instance.influenceManager){ description = task["description"]};
				break;
			}
			// This runs after the switch, so any task type that implements
			// IProgressSetForQuestTask can start with the "progress" value saved in its JSON.
			// Tasks without that key start at their own default.
			if (resultTask != null && resultTask is IProgressSetForQuestTask) {
				if (task ["progress"] != null) {
					((IProgressSetForQuestTask)resultTask).SetProgress (task ["progress"].AsInt);
				}
			}
			return resultTask;
		}
		#endregion

		#region CreateReward
		/// <summary>
		/// Converts a reward entry into a RegularDataQuestReward whose text is parsed elsewhere.
		/// Unknown types are logged as errors, and any exception thrown while building is
		/// swallowed. Both cases return null, which CreateQuest logs and skips.
		/// </summary>
		public static IQuestReward CreateReward(JSONNode reward){
			try
			{
				switch( reward["type"].Value )
				{
				case "regular":
				case "amulet":
				case "money":
				case "experience":
				case "material":
				case "item":
				case "social":
				case "chest":
				case "crate":
				case "custom_booster":
				case "decor":
					// All of these types share the "value name" format. For example, value 100 and
					// name "coin" give "100 coin".
					return new RegularDataQuestReward( reward["value"] + " " + reward["name"] );
				case "cat_item":
					// Inserts "cat_item" between the amount and the name. For example, value 3 and
					// name "x" give "3 cat_item x".
					return new RegularDataQuestReward( reward["value"] + " cat_item " + reward["name"] );
				default:
					Debug.LogError("QuestReader.CreateReward : type "+reward["type"]+" not being handled");
					break;
				}
			}
			catch(Exception)
			{
			}
			// Reached only by the default case or a caught exception, because every handled type
			// returns above.
			return null;
		}
		#endregion
	}
}
