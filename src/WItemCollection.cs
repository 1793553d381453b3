/*
 * Runs an item collection window with two parts: a row of wishlist slots fetched through
 * playfabManager, and a scrolling list of collection rows drawn by a small pool of recycled item
 * objects. OnWindowOpened measures the item prefab and the scroll view, loads the wishlist and
 * calls Regenerate. Regenerate picks the rows for the current tab or a search, sizes the container
 * and starts UpdateListCor to lay out the pool. OnScrollChanged then moves one pooled item from
 * one end of itemControllers to the other, with topIdx and bottomIdx tracking which rows of
 * currentItemList are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Google2u;
using PlayFab.ClientModels;

using Elvevan.UI.LoadingSpinner;

using Lean.Localization;

using TMPro;
using System.Text.RegularExpressions;

public class WItemCollection : MonoBehaviour {
  //Wishlist
  public Image[] wishlistItemImages;
  public GameObject[] wishlistItemCloseButtonGO;

  public Transform itemListContainer;
  public TMP_InputField searchInput;
  public Image itemCollectionTabImg;
  public Image evenTabImg;

  public ScrollRect scrollRect;

  public ItemCollectionTooltip tooltipItemCol;

  public LoadingSpinnerController spinnerWishlist;

  public TextMeshProUGUI wishlistInfoText;

  public Button shareButton;

  public RectTransform itemListScrollView;

  bool filtered = false;

  /// <summary>
  /// Indexes into currentItemList of the rows shown by the first and last entries of
  /// itemControllers; OnScrollChanged shifts both by one together, so their gap stays fixed.
  /// </summary>
  int topIdx = 0;
  int bottomIdx = 0;

  /// <summary>
  /// World-space y limits set in OnWindowOpened: an item above containerTopPos is moved to the
  /// bottom of the list, and an item below containerBottomPos is moved to the top.
  /// </summary>
  float itemHeight = 0;
  float containerTopPos = 0;
  float containerBottomPos = 0;

  /// <summary>
  /// Pooled item transforms, ordered from the top to the bottom of the shown rows; OnScrollChanged
  /// reorders this list as items are recycled.
  /// </summary>
  private List<Transform> itemControllers = new List<Transform>();

  public string cachedWishlist = null;

  //Item collection list browse
  public GameObject itemPf;

  /// <summary>
  /// UpdateListCor yields a frame after laying out ITEMS_PER_FRAME items; with only ITEMS_POOLED
  /// (3) rows laid out, it finishes within one frame.
  /// </summary>
  const int ITEMS_PER_FRAME = 5;
  const int ITEMS_POOLED = 3;

  public List<ItemCollectionDataRow> currentItemList;
  
  /// <summary>
  /// Values 1 and 2 select rows whose _Type is "normal" or "event". A search stores the negated
  /// value so that ClearSearch can restore the tab.
  /// </summary>
  private int _currentTabIdx = 1; //1- tab A, 2 - tab B

  int currentTabIdx {
    get {
      return _currentTabIdx;
    }
    // The matching tab image gets full alpha and the other gets 0.7, so a negative value, such as
    // -1 during a search, dims both tabs.
    set {
      _currentTabIdx = value;

      if (value == 1) {
        itemCollectionTabImg.color = new Color(1, 1, 1, 1);
      } else {
        itemCollectionTabImg.color = new Color(1, 1, 1, 0.7f);
      }

      if (value == 2) {
        evenTabImg.color = new Color(1, 1, 1, 1);
      } else {
        evenTabImg.color = new Color(1, 1, 1, 0.7f);
      }
    }
  }

  void Start() {
    currentTabIdx = 1;
  }

  void OnWindowOpened() {
    //set up for generating the list
    itemHeight = itemPf.GetComponent<RectTransform>().sizeDelta.y;

    //item instantiate policy :
    //item will be instantiate under scrollview's height+itemheight height, positioned at area under itemheight
    containerTopPos = itemListScrollView.position.y + itemListScrollView.sizeDelta.y / 200 + itemHeight / 100;
    // Example: with the scroll view at y 0, a height of 400 and an item height of 100, the top
    // limit is 0 + 2 + 1 = 3 and the bottom limit is -2.
    containerBottomPos = itemListScrollView.position.y - itemListScrollView.sizeDelta.y / 200;

    shareButton.gameObject.SetActive(false);

    RetrieveWishlist();

    Regenerate();
  }

  /// <summary>
  /// Re-renders the slots when the manager reports a wishlist update, and reloads the wishlist
  /// after a login.
  /// </summary>
  void OnEnable() {
    Core.Instance.playfabManager.UpdatedWishlist                  += RenderWishlist;
    Core.Instance.playfabManager.LoggedIn                         += LoggedInHandler;
  }

  void OnDisable() {
    // Unsubscribing is skipped while the game quits, when Core.Instance may already be gone.
    if (Core.isQuitting) {
      return;
    }

    Core.Instance.playfabManager.UpdatedWishlist                  -= RenderWishlist;
    Core.Instance.playfabManager.LoggedIn                         -= LoggedInHandler;
  }

  void LoggedInHandler(LoginResult loginResult) {
    RetrieveWishlist();
  }

  /// <summary>
  /// Async callbacks can finish after the window's objects are destroyed, so the null and
  /// missing-reference exceptions are caught and logged as warnings.
  /// </summary>
  void SetIsLoadingWishList(bool state) {
    try {
      spinnerWishlist.gameObject.SetActive(state);
      SetSlotImagesVisibility(!state);
    } catch (System.NullReferenceException) {
      Debug.LogWarning("WSocial, NullReferenceException, loading spinner for wishlist does not exist, window must have been close before some async actions finished and stop the spinner");
    } catch (MissingReferenceException) {
      Debug.LogWarning("WSocial, MissingReferenceException, loading spinner for wishlist does not exist, window must have been close before some async actions finished and stop the spinner");
    }
  }

  /// <summary>
  /// Hides the slots, then, once login succeeds, shows the spinner and requests the wishlist. If
  /// the "wishlist" key is missing, an empty string is passed on and RenderWishlist shows five
  /// empty slots. A failed request or a failed login shows a localized message instead of the
  /// slots.
  /// </summary>
  void RetrieveWishlist() {
    SetSlotImagesVisibility(false);

    Core.Instance.playfabManager.EnsureLoggedIn(() => {
      SetIsLoadingWishList(true);

      Core.Instance.playfabManager.GetWishlist(
        (result) => {
          // Unity's overloaded == reports a destroyed object as null, so a reply that arrives
          // after the window is gone stops here.
          if (this == null || this.gameObject == null) {
            return;
          }
          SetIsLoadingWishList(false);

          wishlistInfoText.gameObject.SetActive(false);

          string wishlist = string.Empty;
          if (result.Data.ContainsKey("wishlist")) {
            wishlist = result.Data["wishlist"].Value;
          }

          SetSlotImagesVisibility(true);

          RenderWishlist(wishlist);
        }, (error) => {
          if (this == null || this.gameObject == null) {
            return;
          }
          SetIsLoadingWishList(false);

          wishlistInfoText.gameObject.SetActive(true);
          SetSlotImagesVisibility(false);

          wishlistInfoText.text = LeanLocalization.GetTranslationText("retrieve_wishlist_failed") + ".\n" + LeanLocalization.GetTranslationText("internet_connection_needed");
        });
    }, () => {
      Debug.LogWarning("WSocial.RetrieveWishlist() : Fail, aborting this function");

      wishlistInfoText.gameObject.SetActive(true);
      SetSlotImagesVisibility(false);

      wishlistInfoText.text = LeanLocalization.GetTranslationText("facebook_login_required");
    }, false);
  }

  void SetSlotImagesVisibility(bool visible) {
    for (int i = 0; i < wishlistItemImages.Length; i++) {
      wishlistItemImages[i].transform.parent.gameObject.SetActive(visible);
    }
  }

  /// <summary>
  /// Reads a comma-separated list of item names, where entry i fills slot i. The entry is converted
  /// to snake case to look up its icon in the atlas, and the icon is fitted into a 55 by 55 box.
  /// Missing or empty entries hide both the image and its close button. For example, "Apple,,Pear"
  /// fills slots 0 and 2.
  /// </summary>
  void RenderWishlist(string wishliststring) {
    if (string.IsNullOrEmpty(wishliststring)) {
      // Four commas split into five empty entries, so every slot is cleared and the cached value
      // stays non-null.
      wishliststring = ",,,,";//5 slots
    }
    cachedWishlist = wishliststring;

    string[] wishlist = wishliststring.Split(',');

    for (int i = 0; i < wishlistItemImages.Length; i++) {
      if (i >= wishlist.Length || string.IsNullOrEmpty(wishlist[i])) {
        wishlistItemImages[i].sprite = null;
        wishlistItemImages[i].gameObject.SetActive(false);
        wishlistItemCloseButtonGO[i].SetActive(false);
      } else {
        wishlistItemImages[i].sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(wishlist[i])];
        wishlistItemImages[i].SetNativeSize();

        Utilities.FitImageIntoRect(wishlistItemImages[i], 55, 55);

        wishlistItemImages[i].gameObject.SetActive(true);
        wishlistItemCloseButtonGO[i].SetActive(true);
      }
    }
  }

  /// <summary>
  /// A search passes its own list, and that list is not sorted. With a null list, rows are taken
  /// from the current tab and sorted. StopCoroutine ends a layout still in progress, so two layouts
  /// never write to the pool at once.
  /// </summary>
  public void Regenerate(List<ItemCollectionDataRow> itemList = null) {
    scrollRect.verticalNormalizedPosition = 1f;

    if (itemList == null) {
      if (currentTabIdx == 1) {
        itemList = ItemCollectionData.Instance.Rows.Where(data => data._Type == "normal").ToList();
      } else {//2
        itemList = ItemCollectionData.Instance.Rows.Where(data => data._Type == "event").ToList();
      }

      //Move all items that are craftable to the top
      List<int> craftableItems = Core.Instance.itemCollectionManager.GetCraftableItems();

      // Craftable rows come first and each group is sorted by _No. Example: with craftable {7},
      // the rows 3, 7, 9 become 7, 3, 9.
      itemList.Sort(delegate(ItemCollectionDataRow data, ItemCollectionDataRow data2) {
        if (craftableItems.Contains(data._No) && craftableItems.Contains(data2._No)) {
          return data._No.CompareTo(data2._No);
        } else if (craftableItems.Contains(data._No)) {
          return -1;
        } else if (craftableItems.Contains(data2._No)) {
          return 1;
        } else {
          return data._No.CompareTo(data2._No);
        }
      });
    }
    currentItemList = itemList;

    RectTransform container = itemListContainer.GetComponent<RectTransform>();
    container.sizeDelta = new Vector2(container.sizeDelta.x, itemHeight * itemList.Count);

    StopCoroutine("UpdateListCor");

    StartCoroutine("UpdateListCor", itemList);
  }  

  /// <summary>
  /// Lays out the first min(ITEMS_POOLED, row count) rows and places row i at y = -itemHeight * i.
  /// It reuses pool entries in order and instantiates a new item only when the pool is short.
  /// Afterwards topIdx is 0 and bottomIdx is count - 1, which is -1 for an empty list.
  /// </summary>
  IEnumerator UpdateListCor(List<ItemCollectionDataRow> itemList) {
    int itemsPerFrameCounter = ITEMS_PER_FRAME;

    int startIdx = 0;//always start with the top
    int len = itemList.Count;

    len = Mathf.Min(startIdx + ITEMS_POOLED, len);

    int count = 0;
    for (int i = startIdx; i < len; i++) {
      Transform tr;
      if (count < itemControllers.Count) {//reuse
        tr = itemControllers[count];
      } else {//instantiate
        GameObject itemCollectionItem = Instantiate(itemPf, itemListContainer);
        tr = itemCollectionItem.transform;
        itemControllers.Add(tr);
      }

      ItemCollectionUIController cont = tr.GetComponent<ItemCollectionUIController>();
      cont.wItemCollection = this;
      cont.Init(itemList[i]);

      cont.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -itemHeight * (i - startIdx));

      ++count;

      if (--itemsPerFrameCounter == 0) {//prevent framerate drop
        itemsPerFrameCounter = ITEMS_PER_FRAME;
        yield return null;
      }
    }

    topIdx = 0;
    bottomIdx = count - 1;

    //disable remaining itemControllers, required to allow reusing of gameobject/inactive gameobject
    while (count < itemControllers.Count) {
      if (itemControllers[count].gameObject.activeSelf) {
        itemControllers[count].gameObject.SetActive(false);
        ++count;
      }else{//reached the end
        break;
      }
    }
  }

  /// <summary>
  /// A name starting with "delete" carries a slot index after its first underscore, so "delete_3"
  /// removes slot 3. Other names are matched exactly.
  /// </summary>
  public void OnButtonClick(string btnName) {
    SoundManager.PlaySFX("button_click");

    if (btnName.StartsWith("delete")) {
      int btnIndex = int.Parse(btnName.Substring(btnName.IndexOf('_') + 1));

      TryRemoveFromWishlist(btnIndex);
    } else {
      switch (btnName) {
        case "close":
          Core.Instance.windowManager.CloseActiveWindow();
          break;
        case "item_collection_tab":
          // Clicking the tab that is already active does nothing. Switching tabs goes through
          // ClearSearch, which also rebuilds the list.
          if (currentTabIdx == 1) {
            break;
          }
          currentTabIdx = 1;

          ClearSearch();
          break;
        case "event_tab":
          if (currentTabIdx == 2) {
            break;
          }
          currentTabIdx = 2;

          ClearSearch();
          break;
        case "search":
          // Searches every row, whatever its type, for a name or an _Items or _ExtraItems entry
          // that contains the text, ignoring case. Empty text acts like clear.
          if (searchInput.text.Length > 0) {
            if (currentTabIdx > 0) {
              currentTabIdx = -currentTabIdx;
            }

            filtered = true;

            Regenerate(ItemCollectionData.Instance.Rows
              .Where(data => {
                List<string> known = new List<string>();
                known.Add(data._Name);
                foreach (string item in data._Items) {
                  known.Add(item);
                }
                foreach (string item in data._ExtraItems) {
                  known.Add(item);
                }
                return known.Any(str => str.IndexOf(searchInput.text, System.StringComparison.OrdinalIgnoreCase) >= 0);
              }).ToList());
          } else {
            ClearSearch();
          }
          break;
        case "clear":
          // filtered is false when no search is active, so a second clear skips a needless
          // rebuild.
          if (!filtered) {
            break;//clear has been done, do nehing
          }
          ClearSearch();
          break;
        case "share":
          string wishlist = cachedWishlist;
          // Trailing empty slots are dropped before sharing: "Apple,Pear,,," becomes "Apple,Pear".
          wishlist = Regex.Replace(wishlist, ",+$", string.Empty);
          Core.Instance.facebookManager.ShareWishlist(wishlist); 
          break;
      }
    }
  }

  /// <summary>
  /// Recycles at most one item per call. If the top item has passed containerTopPos and rows remain
  /// below, it moves to the end and shows row bottomIdx. Otherwise, if the third item is below
  /// containerBottomPos and rows remain above, it moves to the front and shows row topIdx. Example:
  /// with rows 0 to 2 shown, scrolling down places the old top item at row 3, at y = -3 *
  /// itemHeight.
  /// </summary>
  public void OnScrollChanged(float value) {
    if (tooltipItemCol.isActiveAndEnabled) {
      tooltipItemCol.HideTooltipImmediately();
    }

    if (itemControllers.Count > 0) {
      if (itemControllers[0].position.y > containerTopPos && bottomIdx < currentItemList.Count - 1) {
        Transform tr = itemControllers[0];
        itemControllers.RemoveAt(0);
        itemControllers.Add(tr);

        ++topIdx;
        ++bottomIdx;

        tr.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -itemHeight * bottomIdx);
        tr.GetComponent<ItemCollectionUIController>().Init(currentItemList[bottomIdx]);
        // Returning here keeps to one move per scroll event, so the two checks cannot undo each
        // other in a single call.
        return;
      }
    }

    if (itemControllers.Count > 2) {
      if (itemControllers[2].position.y < containerBottomPos && topIdx > 0) {
        Transform tr = itemControllers[2];
        itemControllers.RemoveAt(2);
        itemControllers.Insert(0, tr);

        --topIdx;
        --bottomIdx;

        tr.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -itemHeight * topIdx);
        tr.GetComponent<ItemCollectionUIController>().Init(currentItemList[topIdx]);
      }
    }
  }

  /// <summary>
  /// Makes a negated search tab index positive again, then rebuilds the list from that tab.
  /// </summary>
  void ClearSearch() {
    if (currentTabIdx < 0) {
      currentTabIdx = -currentTabIdx;
    }
    filtered = false;
    searchInput.text = string.Empty;
    Regenerate();
  }

  /// <summary>
  /// Only active items are refreshed, because inactive pool entries hold rows from an earlier list.
  /// </summary>
  public void Refresh() {
    foreach (Transform tr in itemControllers) {
      if (tr.gameObject.activeSelf) {
        tr.GetComponent<ItemCollectionUIController>().Refresh();
      }
    }
  }

  void OnWindowClosed() {
    tooltipItemCol.HideTooltipImmediately();
  }

  #region Wishlist
  //================================================================================ Wishlist

  public void TryRemoveFromWishlist(int slotIdx) {
    // Opens a message dialog, then asks the manager to remove the slot. Both the success and error
    // callbacks stop the dialog's loading state, set a localized message and let the user close
    // it.
    Core.Instance.playfabManager.EnsureLoggedIn(() => {
      WInfo winfo = Core.Instance.windowManager.CreateAndShowMessageDialog();

      Core.Instance.playfabManager.RemoveFromWishlist(
        slotIdx,
        (result) => {
          winfo.SetIsLoading(false);

          string msg = LeanLocalization.GetTranslationText("wishlist_removed");

          winfo.SetMessage(msg);
          winfo.SetCloseable();
        }, (error) => {
          Debug.LogWarning("ItemCollectionTooltip.TryAddWishlist() Error : " + error);

          winfo.SetIsLoading(false);

          string msg = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");

          winfo.SetMessage(msg);
          winfo.SetCloseable();
        });
    });
  }
}
#endregion
