using System.Collections.Generic;
using UnityEngine;

namespace Windows.HO
{
    /// <summary>
    /// What a finished hidden-object round hands to its results window.
    /// </summary>
    public class WLevelCompleteData
    {
        public Sprite bgSprite;
        public double timeBonus, moneyGot, moneyFromItem, specialOffer, completionTime;
        public ChestID chestID;
        public int coinsFound, custServed, itemsFound, chainBonusCount, goalTarget, totalCoinsScattered;
        public List<string> usedHint;
        public float satisfaction;
        public bool helperUsed;
    }
}
