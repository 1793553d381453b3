/*
 * Runs a reward box window. InitWithData stores the box data and hides the first reward slot at
 * zero scale. Opening spins a light and plays the box clip; when it ends the rewards are parsed,
 * the first slot is reused and cloned for each extra reward, and each flies out in turn with a
 * chest punch. Only the ok button grants and saves the rewards, and closing kills the looping
 * tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Lean.Localization;
using DG.Tweening;
using UnityEngine.UI;

public class WEventBox : MonoBehaviour 
{
    public GameObject title;
    public GameObject okBtn;
    public Transform lightTransform;

    public GameObject firstItem;
    public Animation boxAnim;
    public Image giftBase;
    public Image giftCover;
    public Image giftFront;
    public Image giftLight;

    /// <summary>
    /// Filled in TweenOutRewards; the ok button and the tooltips read it.
    /// </summary>
    List<RegularData> rewards;
    EventBoxData data;

    void InitWithData(EventBoxData data)
    {
        this.data = data;
        firstItem.transform.localScale = Vector3.zero;
    }

    void OnWindowOpened()
    {
        // One full turn every 10 seconds, looping forever until killed on close.
        lightTransform.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        StartCoroutine(PlayOpenBoxAnim());
    }

    IEnumerator PlayOpenBoxAnim()
    {
        boxAnim.Play("OpenEventBox");
        // Polls once a frame until the clip stops playing.
        while (boxAnim.IsPlaying("OpenEventBox"))
        {
            yield return null;
        }
        boxAnim.Stop();
        OnBoxOpened();
    }

    void OnBoxOpened()
    {
        // Fades to 0.6 and back over 3 seconds each way, forever.
        giftLight.DOFade(.6f, 3).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
 
        StartCoroutine(TweenOutRewards());        
    }

    IEnumerator TweenOutRewards()
    {
        SoundManager.PlaySFX("window_appears", false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
        rewards = Utilities.ParseRegular(data.rewards, ParseRegularFormat.NormalWithAmount);
        
        GameObject[] rewardGOs = new GameObject[rewards.Count];

        //CREATE GO'S
        for (int i = 0; i < rewards.Count; i++)
        {
            GameObject rewardItemGO;
            // Clones share the first slot's parent; with no rewards the slot stays hidden at zero
            // scale.
            if (i > 0)
            {
                rewardItemGO = Instantiate(firstItem, firstItem.transform.parent);
            }
            else 
            {
                rewardItemGO = firstItem;
            }
            rewardGOs[i] = rewardItemGO;
        }

        yield return new WaitForSeconds(1);

        // Example: 3 rewards give 3 * 0.4 + 1 = 2.2 seconds before ok appears.
        float totalDur = (rewards.Count) * .4f + 1;

        for (int i = 0; i < rewards.Count; i++)
        {
            // Positions are read after the one second wait.
            Vector3 finalPos = rewardGOs[i].transform.position;
            // Each slot starts at world (0, 1, 0) and flies back to its place, staggered by 0.4
            // seconds per slot.
            rewardGOs[i].transform.position = new Vector3(0, 1, 0);

            rewardGOs[i].transform.DOScale(1f, .7f).SetDelay(i * .4f);
            rewardGOs[i].transform.DOMove(finalPos, 1, false).SetDelay(i * .4f).SetEase(Ease.InBack).OnStart(() =>
            {
                PunchChest();
            });
            // A fresh copy per pass, because the closures would otherwise all share the single
            // loop variable.
            int idx = i;
            rewardGOs[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                OnItemClick(idx, rewardGOs[idx].transform.position);
            });
            Image sr = rewardGOs[i].transform.Find("Image").GetComponent<Image>();
            if (Debug.isDebugBuild) 
            {
                Debug.Log("Reward " + rewards[i].name + " " + rewards[i].texture);
            }
            sr.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
            sr.SetNativeSize();
            // Scales the icon to fit a 70 by 70 box.
            Utilities.FitImageIntoRect(sr, 70, 70);
            TextMeshProUGUI itemCountTxt = rewardGOs[i].transform.Find("Count").GetComponent<TextMeshProUGUI>();
            itemCountTxt.text = "x" + Utilities.AddCommas(rewards[i].amount);
        }

        title.SetActive(true);

        yield return new WaitForSeconds(totalDur);

        okBtn.SetActive(true);
    }

    public void PunchChest()
    {
        giftBase.transform.DOPunchScale(Vector3.one * .03f, .35f, 10, 1).SetEase(Ease.OutBack);
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("collect_exp"), false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click", false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
        switch (btnName)
        {
            case "ok":
                Core.Instance.windowManager.CloseActiveWindow();
                Core.Instance.tooltipManager.HideTooltipImmediately();
                // Rewards are granted after the window closes, then saved.
                Utilities.AddRegular(rewards, true);
                SaveManager.SaveGame();
                break;
        }
    }

    void OnItemClick(int idx, Vector2 pos)
    {
        // Tooltip shows the reward name above the item, with an empty title.
        Core.Instance.tooltipManager.ShowTooltip(string.Empty, rewards[idx].name, pos, TooltipArrow.BOTTOM, 200, .5f);
    }

    void OnWindowClosed() 
    {
        // Stops the endless spin and fade along with the window.
        DG.Tweening.DOTween.Kill(lightTransform);
        DG.Tweening.DOTween.Kill(giftLight);
    }
}
