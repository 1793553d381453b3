/*
 * Fills a redeem result window with an optional title, a message and a row of reward icons, and
 * reports its closing through closedAction. SetRegularItems clears the item container, parses each
 * reward string and adds one prefab per parsed reward whose texture is in the icon atlas. Any
 * reward without an atlas sprite sets noTextureReward, which makes OnWindowOpened close the window
 * again through the window manager. Both buttons close through the attached WindowController, and
 * OnWindowClosed runs the callback if one is set.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WRedeemInfo : MonoBehaviour
{
    public GameObject goTitle;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtMessage;
    public Button btnClose;
    public System.Action closedAction;

    public GameObject itemsContainer;

    /// <summary>
    /// Set by SetRegularItems when a parsed reward has no atlas sprite; nothing here resets it, so
    /// once true it stays true for this component.
    /// </summary>
    private bool noTextureReward;
    
    private void InitWithData(string titleAndMessage)
    {

        // format : Title|Message
        string[] titleMessage = titleAndMessage.Split('|');
        // Example: "Gift|You got coins" gives title "Gift" and message "You got coins"; "Done"
        // gives an empty title and message "Done"; "A|B|C" shows A and B and logs a warning.
        if(titleMessage.Length == 1) {
            SetTitle(string.Empty);
            SetMessage(titleMessage[0]);
        }
        else {
            SetTitle(titleMessage[0]);
            SetMessage(titleMessage[1]);

            if(titleMessage.Length > 2) {
                Debug.LogWarning("WRedeemInfo:InitWithData() : more than two parts of data being sent into here, only displays first (as title) and second part (as message)");
            }
        }

    }
    
    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
            case "claim":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    public void SetTitle(string title)
    {
        txtTitle.text = title;
        // An empty title hides the whole title object, so single-part data shows only the message.
        goTitle.SetActive(!string.IsNullOrEmpty(title));
    }

    public void SetMessage(string desc)
    {   
        txtMessage.text = desc;
    }

    public void SetRegularItems(List<string> items) { 
        // Walking backwards keeps each child index valid while the old items are destroyed.
        for(var i = itemsContainer.transform.childCount - 1; i >= 0; i--) {
            Destroy(itemsContainer.transform.GetChild(i).gameObject);
        }

        foreach(string item in items) {
            List<RegularData> parseData = Utilities.ParseRegular(item, ParseRegularFormat.NormalWithAmount);
            foreach(RegularData rd in parseData) {
                if(Core.Instance.iconsAtlas.ContainsKey(rd.texture)) {
                    GameObject itemDataGo = Instantiate(Resources.Load<GameObject>("AllScene/RedeemItem"));
                    itemDataGo.transform.Find("Icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[rd.texture];
                    itemDataGo.transform.Find("TextAmount").GetComponent<TextMeshProUGUI>().text = rd.amount.ToString();
                    // Passing false keeps the prefab's local layout instead of its world position
                    // when it joins the container.
                    itemDataGo.transform.SetParent(itemsContainer.transform, false);
                }
                else {
                    noTextureReward = true;
                }
            }
        }
    }

    private void OnWindowOpened()
    {
        if (noTextureReward)
        {
            Core.Instance.windowManager.CloseWindow(GetComponent<WindowController>(), true, true);
        }
    }

    public void OnWindowClosed()
    {
        if (closedAction != null)
            closedAction.Invoke();
    }
}
