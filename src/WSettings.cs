using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using Lean.Localization;
using SimpleJSON;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#if UNITY_ANDROID
using GooglePlayGames.BasicApi;
using SA.Android.App;
using SA.Android.GMS.Common;
using SA.Common.Pattern.Examples;
#endif

public class WSettings : MonoBehaviour
{
	public TMPro.TMP_InputField inputCode;

	public TMPro.TextMeshProUGUI txtUserId;
	public Button btnCopy;

	public TMPro.TextMeshProUGUI fbBtnText;

	public GameObject playServicesIcon;
	public TMPro.TextMeshProUGUI playServicesBtnText;
    public Toggle btnSound;
	public Toggle btnMusic;
	public TMPro.TextMeshProUGUI gameVersionText;

	public Image referralInfoImg;
	public Image inputCodeInfoImg;

	public Button btnDailyCheckIn;
	public Button btnExit;

	bool isHomeScene = false;

	private void Start()
	{
		UpdateMusicBtn();
		UpdateSoundBtn();
		UpdateFBInfo();
		UpdateGoogleLoginInfo();
		gameVersionText.text = string.Format(LeanLocalization.GetTranslationText("game_version"), Application.version);

		if (SceneManager.GetActiveScene().name == SceneID.TitleScene.ToString())
        {
			btnDailyCheckIn.gameObject.SetActive(false);
			btnExit.gameObject.SetActive(false);
		}
    }

    private void OnEnable()
    {
		btnCopy.gameObject.SetActive(Core.Instance.facebookManager.IsLoggedIn);
		Core.Instance.facebookManager.LoggedIn += LoggedInFB;
		Core.Instance.facebookManager.LoggedOut += LoggedOutFB;
		#if UNITY_ANDROID
		GooglePlayConnection.ActionConnectionResultReceived += GooglePlayConnectionResultReceived;
		#endif
	}

	void OnDisable()
	{
		if(Core.isQuitting)
		{
			//Core is being destroyed together with the windows and the current scene
			return;
		}

		Core.Instance.facebookManager.LoggedIn -= LoggedInFB;
		Core.Instance.facebookManager.LoggedOut -= LoggedOutFB;
		#if UNITY_ANDROID
		GooglePlayConnection.ActionConnectionResultReceived -= GooglePlayConnectionResultReceived;
		#endif
	}

	#if UNITY_ANDROID
    void GooglePlayConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if (result.IsSuccess == true)
		{
			Debug.Log("Google Play Games Connected!");
        }
        else
		{
			Debug.Log("Google Play Games Connection failed with code: " + result.code.ToString());
		}

		UpdateGoogleLoginInfo();
    }
	#endif




	void LoggedOutFB()
	{
		UpdateFBInfo(null);
		btnCopy.gameObject.SetActive(Core.Instance.facebookManager.IsLoggedIn);
	}

	void LoggedInFB(string facebookID)
	{
		UpdateFBInfo(facebookID);
		btnCopy.gameObject.SetActive(Core.Instance.facebookManager.IsLoggedIn);
	}

	public void OnButtonClick(string btnName)
	{
		//Add button click sound
		SoundManager.PlaySFX("button_click");

		switch (btnName)
		{
			case "close":
				Core.Instance.windowManager.CloseWindow(this.GetComponent<WindowController>());
				break;
			case "music":
                SaveManager.playerData.muteMusic = !SaveManager.playerData.muteMusic;
                SaveManager.SaveGame();
				UpdateMusicBtn();
				SoundManager.MuteMusic(SaveManager.playerData.muteMusic);
				break;

			case "sound":
                SaveManager.playerData.muteSound = !SaveManager.playerData.muteSound;
                SaveManager.SaveGame();
                UpdateSoundBtn();
				SoundManager.MuteSFX(SaveManager.playerData.muteSound);
				break;
			case "copy":
				string text = SaveManager.playerData.facebookID;

				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject objClipboardManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");

				AndroidJavaClass clipDataClass = new AndroidJavaClass("android.content.ClipData");
				AndroidJavaObject clipData = clipDataClass.CallStatic<AndroidJavaObject>("newPlainText", "label", text);

				objClipboardManager.Call("setPrimaryClip", clipData);

				Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("referral_id_copied"));

				break;
			case "facebook":
				if (Core.Instance.facebookManager.IsLoggedIn)
				{
					Core.Instance.facebookManager.Logout();
				}
				else
				{
					Core.Instance.facebookManager.Login();
				}
				break;
			case "google":
				#if UNITY_ANDROID
				if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
                {
                    GooglePlusAPI.Instance.ClearDefaultAccount();
                    UpdateGoogleLoginInfo();
                }
				else
                {
					SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
                }
				#endif
				break;
			case "titlescene":
				Core.Instance.LoadScene(SceneID.TitleScene);
				break;
			case "dailycheckin":
				Core.Instance.checkInRewardManager.OpenWindow();
				break;
			case "credits":
				GameObject creditsPrefab = Resources.Load("TitleScene/Credits Panel") as GameObject;
				GameObject go = GameObject.Instantiate(creditsPrefab, Core.Instance.overlayCanvas.transform, false);
				CreditsController controller = go.GetComponent<CreditsController>();
				controller.Show();
				break;
			case "help":
				Application.OpenURL("http://www.studio.example/hm4faq");
				break;
			case "referral_info":
				string referralInfo = LeanLocalization.GetTranslationText("referral_info");
			Singleton<Core>.Instance.tooltipManager.ShowTooltip(string.Empty, referralInfo, referralInfoImg.transform.position, TooltipArrow.AUTO, 400f);
				break;
			case "redeem":

               

                string code = inputCode.text.Trim();

				if (!string.IsNullOrEmpty(code))
				{
					if (Regex.IsMatch(code, @"^\d+$"))
                    {
						//Referral number entered
						TrySetReferral(code);
                    }
					else
					{
						//Playfab numbers
						RedeemCode(code);
					}
				}
				else
				{
					string pleaseEnterText = LeanLocalization.GetTranslationText("input_code_please_enter");
					Core.Instance.windowManager.ShowInfo(pleaseEnterText);
				}
				break;
			case "input_code_info":
				string redeemInfo = "Please always update to the latest version. Vouchers may not work on older version.";
				Core.Instance.tooltipManager.ShowTooltip(string.Empty, redeemInfo, inputCodeInfoImg.transform.position, TooltipArrow.AUTO, 400f);
				break;
		}
	}

	public void UpdateFBInfo(string facebookID = null)
	{
		if(facebookID == null)
        {
			facebookID = SaveManager.playerData.facebookID;
        }

		string uidText = Core.Instance.facebookManager.IsLoggedIn ? facebookID : LeanLocalization.GetTranslationText("please_login_fb");
		txtUserId.text = uidText;
		Debug.Log("UpdatFBLoginButton() : " + Core.Instance.facebookManager.IsLoggedIn);
		//Update Login/Logout text label
		var fb = Core.Instance.facebookManager;
		fbBtnText.text = (fb.IsLoggedIn ? LeanLocalization.GetTranslationText("logout") : LeanLocalization.GetTranslationText("login")) + " with Facebook";
	}

	public void UpdateGoogleLoginInfo()
	{
		#if UNITY_ANDROID
		playServicesBtnText.transform.parent.GetComponent<Image>().sprite = Core.Instance.windowAtlas[GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ? "btn_yellow" : "btn_light_green"];
		playServicesBtnText.text = GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ? LeanLocalization.GetTranslationText("logout") : LeanLocalization.GetTranslationText("login");
		#endif
	}


	public void UpdateMusicBtn()
	{
		btnMusic.transform.Find("checkmark").gameObject.SetActive(!SaveManager.playerData.muteMusic);
	}

	public void UpdateSoundBtn()
	{
		btnSound.transform.Find("checkmark").gameObject.SetActive(!SaveManager.playerData.muteSound);
	}

	void RedeemCode(string code)
	{
		WInfo wInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));

		if (!PlayfabManager.IsLoggedIn)
		{
			string message = LeanLocalization.GetTranslationText("playfab_not_connected");

			wInfo.SetTitle(string.Empty);
			wInfo.SetMessage(message);

			Core.Instance.windowManager.ShowWindow(wInfo.GetComponent<WindowController>());
			return;
		}

		wInfo.SetTitle(string.Empty);
		wInfo.SetCloseable(false);
		wInfo.SetIsLoading(true);

		string connectingMessage = LeanLocalization.GetTranslationText("playfab_connecting_server");
		wInfo.SetMessage(connectingMessage);

		Core.Instance.windowManager.ShowWindow(wInfo.GetComponent<WindowController>());

		Core.Instance.playfabManager.RedeemCode(code, result =>
		{
			JSONNode routineResult = JSON.Parse(result.FunctionResult.ToString());
			switch (routineResult["result"].Value)
			{
				case "granted":
					wInfo.SetIsLoading(false);
					wInfo.GetComponent<WindowController>().CloseWindow();

					var grantResults = routineResult["data"]["ItemGrantResults"].AsArray;
					List<string> itemResults = new List<string>();
					foreach (JSONNode itemResult in grantResults)
					{
						//Bundles carry a BundleContents field and are skipped
						var bundleContents = itemResult["BundleContents"];
						if (bundleContents != null)
						{
							continue;
						}

						string itemId = itemResult["ItemId"];
						string usesIncrementedBy = itemResult["UsesIncrementedBy"];

						//Convert 999c to money
						if (itemId == "money")
						{
							//Convert dollar to cent
							usesIncrementedBy = (System.Int32.Parse(usesIncrementedBy) * 100).ToString();
						}

						string itemIdWithAmount = usesIncrementedBy + " " + itemId;

						itemResults.Add(itemIdWithAmount);
					}
					ShowRedeemWindow(itemResults);

					inputCode.text = string.Empty;
					break;
				case "exceeded":
					wInfo.SetIsLoading(false);
					string exceedTitle = LeanLocalization.GetTranslationText("redeem_code_exceeded");
					wInfo.SetTitle(exceedTitle);
					string exceedInfo = LeanLocalization.GetTranslationText("redeem_code_exceeded_info");
					wInfo.SetMessage(exceedInfo);
					wInfo.SetCloseable(true);
					break;
				case "expired":
					wInfo.SetIsLoading(false);
					string expireTitle = LeanLocalization.GetTranslationText("redeem_code_expired");
					wInfo.SetTitle(expireTitle);
					string expireInfo = LeanLocalization.GetTranslationText("redeem_code_expired_info");
					wInfo.SetMessage(expireInfo);
					wInfo.SetCloseable(true);
					break;
				case "claimed":
					wInfo.SetIsLoading(false);
					string claimTitle = LeanLocalization.GetTranslationText("redeem_code_already_claimed");
					wInfo.SetTitle(claimTitle);
					string claimInfo = LeanLocalization.GetTranslationText("redeem_code_already_claimed_info");
					wInfo.SetMessage(claimInfo);
					wInfo.SetCloseable(true);
					break;
				case "try_redeem":
					 Core.Instance.playfabManager.RedeemCoupon(code, (redeemResult) => {
						 wInfo.GetComponent<WindowController>().CloseWindow();
	
							var couponItemResults = new List<string>();

							foreach (var item in redeemResult.GrantedItems)
							{
								//Bundles carry their contents and are skipped
								bool isBundle = item.BundleContents != null && item.BundleContents.Count > 0;
								if (isBundle)
								{
									continue;
								}

								string itemId = item.ItemId;
								string usesIncrementedBy = item.UsesIncrementedBy.ToString();

								//Convert 999c to money
								if(itemId == "money")
                                {
									//Convert dollar to cent
									usesIncrementedBy = (System.Int32.Parse(usesIncrementedBy) * 100).ToString();
                                }

								string itemIdWithAmount = usesIncrementedBy + " " + itemId;

								couponItemResults.Add(itemIdWithAmount);
							}
							ShowRedeemWindow(couponItemResults);

							inputCode.text = string.Empty;
					 }, (error) => {
						 switch (error.Error)
						 {
							 case PlayFabErrorCode.CouponCodeNotFound:
								 wInfo.SetIsLoading(false);
								 string title = LeanLocalization.GetTranslationText("redeem_code_not_found");
								 wInfo.SetTitle(title);
								 string notFoundInfo = LeanLocalization.GetTranslationText("redeem_code_not_found_info");
								 wInfo.SetMessage(notFoundInfo);
								 wInfo.SetCloseable(true);
								 break;

							 case PlayFabErrorCode.CouponAlreadyRedeemed:
								 wInfo.SetIsLoading(false);
								 string claimedTitle = LeanLocalization.GetTranslationText("redeem_code_already_claimed");
								 wInfo.SetTitle(claimedTitle);
								 string claimedInfo = LeanLocalization.GetTranslationText("redeem_code_already_claimed_info");
								 wInfo.SetMessage(claimedInfo);
								 wInfo.SetCloseable(true);
								 break;

							 default:
								 wInfo.SetIsLoading(false);
								 wInfo.SetMessage("*failed, can't redeem for unknown reason*");
								 wInfo.SetCloseable(true);

								 break;
						 }
					 });
					break;
				case "not_authenticated":
					wInfo.SetIsLoading(false);
					string notConnectedInfo = LeanLocalization.GetTranslationText("playfab_not_connected");
					wInfo.SetMessage(notConnectedInfo);
					wInfo.SetCloseable(true);
					break;
			}
		},
		error =>
		{
			Debug.LogWarning("WSettings : ClaimCode() : " + error.ErrorMessage);
			wInfo.SetCloseable(true);
			wInfo.SetIsLoading(false);
			string message = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
			wInfo.SetMessage(message);
		});
	}

	public void ShowRedeemWindow(List<string> items)
    {
		string message = LeanLocalization.GetTranslationText("youve_just_got");

		for (int i = 0; i < items.Count; i++)
		{
			items[i] = items[i].Replace('_', ' ');
		}

		WRedeemInfo redeemWindow = Instantiate(Resources.Load<WRedeemInfo>("Windows/AllScene/WRedeemInfo"));
		redeemWindow.SetMessage(message);
		redeemWindow.SetRegularItems(items);

		redeemWindow.GetComponent<WindowController>().ShowWindow();

        redeemWindow.closedAction = () =>
		{
			foreach (var item in items)
            {
				var itemData = Utilities.ParseRegular(item, ParseRegularFormat.NormalWithAmount);
				Utilities.AddRegular(itemData, true);
            }
        };
	}

	private void TrySetReferral(string fbId)
    {
		WInfo wInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));
		WindowController controller = wInfo.GetComponent<WindowController>();

		if (!PlayfabManager.IsLoggedIn)
		{
			string message = LeanLocalization.GetTranslationText("playfab_not_connected");

			wInfo.SetTitle(string.Empty);
			wInfo.SetMessage(message);

			Core.Instance.windowManager.ShowWindow(controller);
			return;
		}

		string title = string.Empty;
		wInfo.SetTitle(title);
		string info = LeanLocalization.GetTranslationText("playfab_connecting_server");
		wInfo.SetMessage(info);
		wInfo.SetIsLoading(true);
		wInfo.SetCloseable(false);

		Core.Instance.windowManager.ShowWindow(controller);

		Core.Instance.playfabManager.SetReferral(fbId,
			(ExecuteCloudScriptResult result) => {

				//*After successful referral, add friend to inform the referred*
				Core.Instance.playfabManager.SendFriendRequestAfterReferral(fbId);

				//Hide loading
				wInfo.SetIsLoading(false);

				if (result.Error != null)
				{
					wInfo.SetMessage("unknown error");
					wInfo.SetMessage("Referral's error");
					wInfo.SetCloseable(true);
				}
				else
				{
					//Convert result to json 
					JSONNode jsonNode = JSON.Parse(result.FunctionResult.ToString());
					bool success = jsonNode["success"].AsBool;
					string reply = jsonNode["reply"];


					switch (reply)
					{
						case "referral_success":

							controller.CloseWindow();

							string rewards = jsonNode["rewards"].Value;

							//Split rewards
							if (string.IsNullOrEmpty(rewards))
							{
								Debug.LogError($"WSettings.TrySetReferral().referral_success got empty rewards");
							}
							else
							{
								string[] itemStrList = rewards.Split('|');

								List<string> itemResults = new List<string>(itemStrList);

								ShowRedeemWindow(itemResults);

								inputCode.text = string.Empty;
							}
							break;
						case "referring_to_own":
							//Cant referring to self
							title = LeanLocalization.GetTranslationText("referral_referring_to_own");
							wInfo.SetTitle(title);
							info = LeanLocalization.GetTranslationText("referral_referring_to_own_info");
							wInfo.SetMessage(info);
							wInfo.SetCloseable(true);
							break;
						case "already_referred":

							title = LeanLocalization.GetTranslationText("referral_already_claimed");
							wInfo.SetTitle(title);
							info = LeanLocalization.GetTranslationText("referral_already_claimed_info");
							wInfo.SetMessage(info);
							wInfo.SetCloseable(true);
							break;
						case "target_id_not_found":

							title = LeanLocalization.GetTranslationText("referral_id_not_found");
							wInfo.SetTitle(title);
							info = LeanLocalization.GetTranslationText("referral_id_not_found_info");
							wInfo.SetMessage(info);
							wInfo.SetCloseable(true);
							break;
						default:
							wInfo.SetMessage("unknown case");
							wInfo.SetMessage("Referral's case");
							wInfo.SetCloseable(true);
							break;
					}
				}
				

			},
			(error) => {
				Core.Instance.playfabManager.SendFriendRequestAfterReferral(fbId);

				//Hide loading
				wInfo.SetIsLoading(false);

				//Only cant get playfab connection error
				wInfo.SetMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
				wInfo.SetCloseable(true);
			}
		);
	}
}
