using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Tips and facts shown while the player waits, by where they are shown (TipsLocation), from
/// Resources/TipsAndFacts.json: {"SummaryHO": ["title|content", …], …}.
/// </summary>
public class TipsAndFactsManager
{
    readonly Dictionary<TipsLocation, List<string>> tips;

    public TipsAndFactsManager()
    {
        tips = JsonConvert.DeserializeObject<Dictionary<TipsLocation, List<string>>>(Resources.Load<TextAsset>("TipsAndFacts").text);
    }

    /// <summary>One tip of the location, picked at random: "title|content".</summary>
    public string GetTips(TipsLocation location)
    {
        List<string> list = tips[location];
        return list[Random.Range(0, list.Count)];
    }
}
