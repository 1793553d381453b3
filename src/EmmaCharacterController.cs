using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Emma in the home ("HomeScene/Emma Character"): a Spine skeleton whose skin is her outfit, standing at one of the
/// home's stand points, not the one the cat stands at.
/// </summary>
public class EmmaCharacterController : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    [HideInInspector]
    public GameObject standPointContainer;
    [HideInInspector]
    public DecorItemsController decorItemsController;

    List<Transform> standPoints = new List<Transform>();

    void Awake()
    {
        skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
    }

    /// <summary>Takes the stand points (children of standPointContainer) and stands at the last.</summary>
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
            transform.position = standPoints[standPoints.Count - 1].position;
        }
    }

    public void ChangeCostume(EmmaOutfitID outfit)
    {
        skeletonGraphic.Skeleton.SetSkin(outfit.ToString());
    }

    /// <summary>The cat that shares the home with Emma (null when there is none); she steps aside when it stands at her point.</summary>
    public void SetCatDependencies(CatCharacterController cat)
    {
        if (cat != null && standPoints.Count > 1 && cat.transform.position == transform.position)
        {
            transform.position = standPoints[standPoints.Count - 2].position;
        }
    }

    public void FadeSkeletons(float alpha)
    {
        skeletonGraphic.color = new Color(1, 1, 1, alpha);
    }
}
