/*
 * Plain data records with public fields and no behaviour, grouping chest-reward, match-3,
 * solitaire, hidden-object and event-box values. Being structs, assignment copies each field, but
 * a List field copies only its reference, so both copies share one list.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
public struct WChestRewardInfoData
{
    public SkeletonGraphic chestSkele;
    public ChestData chestData;
}

public struct M3LevelCompleteData
{
    public int mat1;
    public int mat2;
    public int mat3;
    public int mat4;
    public int mat5;
    public int itemsMatched;
    public int match5;
    public int flowersCollected;
    public int materialsCollected;
    public int coinSacksCollected;

    public double moneyEarned;
    /// <summary>
    /// Left unset, mode is 0, which is Drop, also named Normal.
    /// </summary>
    public Match3Mode mode;
}

public struct SolitaireCompleteData
{
    public int solve;
    public int combo;
}

public struct HOGameplayData
{
    public int sceneIdx;
    public int sceneLevel;
    public string gameMode;
    public double completionTime;
    public int achievedExperience;
    public int customerServedCount;
    public int itemSoldCount;
    public float achievedMoney;
    public List<string> usedHint;
    public float averageSatisfaction;
    public float accuration;
    public List<string> itemDropped;
    public int coinCollected;
    public int oriLogoCount;
    public int chainBonusCount;
}

public struct EventBoxData
{
    public List<string> rewards;
}
