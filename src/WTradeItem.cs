/*
 * Runs a trade window for one NPC. InitWithData fills the demand rows, shown in red when the
 * player owns too little, and the reward rows, and it disables the trade button when the NPC
 * manager's check fails. Pressing trade calls RegenerateNPCWithEventId with the NPC number and
 * closes the window. The items only move in OnWindowClosed, where rewards are added before demands
 * are subtracted. Tweens tagged "npc move" are paused during setup and resumed when the window
 * closes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Google2u;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class WTradeItem : MonoBehaviour 
{
    public Transform charIconTr;
    public TextMeshProUGUI charName;
    public TextMeshProUGUI textbox;
    public GameObject firstItem;
    public Transform rewardsContainerTr;
    public Button tradeButton;
    
    NPCDataRow npcData;
    
    // Demands
    List<GameObject> demandGOs;
    
    // Reward
    List<GameObject> rewardGOs;
    
    List<RegularData> demandRegularData;
    List<RegularData> rewardRegularData;
    
    LevelSelectSceneController lsController;
    
    bool canTrade;
    
    /// <summary>
    /// Set only by the trade button and read in OnWindowClosed, so closing the window any other way
    /// moves no items.
    /// </summary>
    bool tradeCompleted;

    private void Awake()
    {
        demandGOs = new List<GameObject>();
        rewardGOs = new List<GameObject>();
        
        demandRegularData = new List<RegularData>();
        rewardRegularData = new List<RegularData>();
        
        lsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
    }

    private void InitWithData(NPCDataRow data)
    {
        DOTween.Pause("npc move");
        
        npcData = data;
        // The prefab row itself is the first demand slot; each later demand clones it under the
        // same parent.
        demandGOs.Add(firstItem);

        string iconName = "dp_" + data._UsePic;
        Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/" + iconName), charIconTr, false);
        charName.SetText(data._Character);
        textbox.SetText(data._Text);

        for (int i = 0; i < data._Demands.Count; i++)
        {
            // Only the first entry parsed from each demand string is used.
            RegularData regularData = Utilities.ParseRegular(data._Demands[i],
                ParseRegularFormat.NormalWithAmount)[0];

            if (i >= demandGOs.Count)
            {
                demandGOs.Add(Instantiate(firstItem, firstItem.transform.parent, false));
            }

            Image icon = demandGOs[i].transform.Find("Item Image").GetComponent<Image>();
            TextMeshProUGUI itemText = demandGOs[i].transform.Find("Item Text").GetComponent<TextMeshProUGUI>();

            icon.sprite = Core.Instance.iconsAtlas[regularData.texture];
            icon.SetNativeSize();
            Utilities.FitImageIntoRect(icon, 45, 45);
            double curAmount = Utilities.GetRegularOwned(regularData);
            string curAmountText;
            
            // Money keeps its fraction when shown; other items are cast to int before the commas
            // are added.
            if (regularData.type == RegularType.Money)
            {
                curAmountText = Utilities.AddCommas(curAmount);
            }    
            else
            {
                curAmountText = Utilities.AddCommas((int)curAmount);
            }
            
            string text = "x" + Utilities.AddCommas(regularData.amount) + " (You Have : " + curAmountText +")"; 
            
            // For example, needing 5 while owning 3 gives "x5 (You Have : 3)" wrapped in red.
            if (curAmount < regularData.amount)
            {
                text = "<color=red>" + text + "</color>";
            }
            
            itemText.SetText(text);

            demandRegularData.Add(regularData);
        }

        for (int i = 0; i < data._Rewards.Count; i++)
        {
            RegularData regularData =
                Utilities.ParseRegular(data._Rewards[i], ParseRegularFormat.NormalWithAmount)[0];

            // rewardGOs starts empty, so every reward row is a new clone of firstItem placed in
            // rewardsContainerTr.
            if (i >= rewardGOs.Count)
            {
                rewardGOs.Add(Instantiate(firstItem, rewardsContainerTr, false));
            }

            Image icon = rewardGOs[i].transform.Find("Item Image").GetComponent<Image>();
            TextMeshProUGUI itemText = rewardGOs[i].transform.Find("Item Text").GetComponent<TextMeshProUGUI>();

            icon.sprite = Core.Instance.iconsAtlas[regularData.texture];
            icon.SetNativeSize();
            Utilities.FitImageIntoRect(icon, 45, 45);
            itemText.text = "x" + Utilities.AddCommas(regularData.amount);

            rewardRegularData.Add(regularData);
        }

        canTrade = lsController.npcManager.CheckHaveEnoughItemsToTrade(npcData);
        
        if (!canTrade)
        {
            // When the player cannot afford the trade, this turns off the button's first
            // persistent listener and shows the red sprite.
            tradeButton.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
            tradeButton.image.sprite = Core.Instance.windowAtlas["btn_red"];
        }
    }
    
    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        
        switch (btnName)
        {
            case "close":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "trade":
                lsController.npcManager.RegenerateNPCWithEventId(npcData._No);

                tradeCompleted = true;

                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }
    
    private void OnWindowClosed()
    {
        if (tradeCompleted)
        {
            // Rewards are added before demands are subtracted, and the trade event receives only
            // the reward list.
            Utilities.AddRegular(rewardRegularData, true);
            Utilities.SubtractRegular(demandRegularData);
            
            Core.Instance.tradeManager.TriggerTradePerformed(rewardRegularData);
        }
        
        // Resumes the NPC tweens paused in InitWithData, whether or not a trade happened.
        DOTween.Play("npc move");
    }
}
