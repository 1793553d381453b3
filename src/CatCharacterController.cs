using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The player's cat ("HomeScene/Cat Character", also the preview of the dress-up window): a Spine skeleton wearing
/// one outfit option per costume category (level 0: none) that idles at the home's stand points and, once at the
/// point named "Cat Food", eats and tells the home (afterCatEatAction).
/// </summary>
public class CatCharacterController : MonoBehaviour
{
    /// <summary>The costume categories' slot names; their icons are "&lt;name&gt;_&lt;option&gt;_icon".</summary>
    public static readonly string[] TEXTURE_NAMES = { "bow", "hat", "glasses", "collar", "cape", "boots" };
    const float IDLE_SECONDS = 8;

    public SkeletonGraphic skeletonGraphic;
    [HideInInspector]
    public GameObject standPointContainer;
    [HideInInspector]
    public HomeSceneController homeSceneController;
    public Action afterCatEatAction;

    List<Transform> standPoints = new List<Transform>();

    void Awake()
    {
        skeletonGraphic.AnimationState.SetAnimation(0, "idle_HD", true);
    }

    /// <summary>Takes the stand points (children of standPointContainer) and stands at the first.</summary>
    public void InitStandPoints()
    {
        standPoints.Clear();
        if (standPointContainer != null)
        {
            foreach (Transform point in standPointContainer.transform)
            {
                standPoints.Add(point);
            }
        }
        if (standPoints.Count > 0)
        {
            transform.position = standPoints[0].position;
            StartCoroutine(Idle());
        }
    }

    /// <summary>Walks to another stand point now and then; at the cat food it eats.</summary>
    IEnumerator Idle()
    {
        while (true)
        {
            yield return new WaitForSeconds(IDLE_SECONDS);
            Transform point = standPoints[UnityEngine.Random.Range(0, standPoints.Count)];
            transform.DOMove(point.position, 2);
            yield return new WaitForSeconds(2);
            if (point.name == "Cat Food")
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "eat_HD", false);
                yield return new WaitForSeconds(2);
                skeletonGraphic.AnimationState.SetAnimation(0, "idle_HD", true);
                if (afterCatEatAction != null) afterCatEatAction();
            }
        }
    }

    /// <summary>Wears option level (1 and up) of a costume category; 0 takes it off.</summary>
    public void SetItem(int category, int level)
    {
        skeletonGraphic.Skeleton.SetAttachment(TEXTURE_NAMES[category], level > 0 ? TEXTURE_NAMES[category] + "_" + level : null);
    }

    /// <summary>Wears the level of each category.</summary>
    public void RenderCostumeWithData(List<int> levels)
    {
        for (int i = 0; i < levels.Count && i < TEXTURE_NAMES.Length; i++)
        {
            SetItem(i, levels[i]);
        }
    }

    public void FadeSkeletons(float alpha)
    {
        skeletonGraphic.color = new Color(1, 1, 1, alpha);
    }
}
