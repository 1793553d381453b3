/*
 * Names five ad kinds, implicitly numbered zero to four in listed order.
 */
using UnityEngine;

public enum AdsID
{
    SuccessLevelUp,
    SuccessLevelComplete,
    Helper,
    Neutral,
    Interstitial
}
