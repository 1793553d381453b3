/// <summary>
/// The chests the player has earned, counted by kind in the save.
/// </summary>
public class ChestManager
{
    public void Add(ChestData chest, int count, bool animate)
    {
        int[] chests = SaveManager.playerData.chests;
        chests[(int)chest.id] += count;
        SaveManager.SaveGame();
    }
}
