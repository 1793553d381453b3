using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

/// <summary>
/// The NPCs standing on the map, each with a trade offer from NPCData; a traded offer is replaced by another.
/// </summary>
public class NPCManager : MonoBehaviour
{
    public const int NPC_COUNT = 2;

    readonly List<NPCController> npcs = new List<NPCController>();

    void Start()
    {
        for (int i = 0; i < NPC_COUNT; i++)
        {
            NPCController npc = new GameObject("NPC " + (i + 1)).AddComponent<NPCController>();
            npc.transform.SetParent(transform, false);
            npcs.Add(npc);
            npc.data = PickOffer();
        }
    }

    /// <summary>A random offer that no NPC shows now.</summary>
    NPCDataRow PickOffer()
    {
        List<NPCDataRow> free = NPCData.Instance.Rows.Where(row => !npcs.Any(npc => npc.data == row)).ToList();
        return free[Random.Range(0, free.Count)];
    }

    public bool CheckHaveEnoughItemsToTrade(NPCDataRow data)
    {
        return Utilities.ParseRegular(data._Demands, ParseRegularFormat.NormalWithAmount).HasRegular();
    }

    public void RegenerateNPCWithEventId(int no)
    {
        NPCController npc = npcs.FirstOrDefault(n => n.data._No == no);
        if (npc != null) npc.data = PickOffer();
    }
}

/// <summary>
/// One NPC on the map: tapping it opens its trade offer.
/// </summary>
public class NPCController : MonoBehaviour
{
    public NPCDataRow data;

    public void OnClick()
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WTradeItem", data);
    }
}
