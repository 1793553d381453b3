using System.Collections.Generic;
using Fabric.Answers;
using UnityEngine;

/// <summary>
/// Sends the game's events to the analytics services.
/// </summary>
public class AnalyticsManager
{
    public void TrackEvent(string eventName, Dictionary<string, object> parameters = null)
    {
        Answers.LogCustom(eventName, parameters ?? new Dictionary<string, object>());
    }

    /// <summary>The player's first press of play, sent once per install.</summary>
    public void TrackFirstInteraction()
    {
        if (PlayerPrefs.GetInt("first_interaction_tracked", 0) == 1) return;
        PlayerPrefs.SetInt("first_interaction_tracked", 1);
        TrackEvent("First Interaction");
    }

    /// <summary>A store purchase's revenue, in the store's currency.</summary>
    public void TrackRevenue(string isoCurrencyCode, float price, string productId)
    {
        TrackEvent("Revenue", new Dictionary<string, object> { { "currency", isoCurrencyCode }, { "price", price }, { "product", productId } });
    }
}
