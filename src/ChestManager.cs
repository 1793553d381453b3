/// <summary>
/// The chests the player has earned, counted by kind in the save.
/// </summary>
public class ChestManager
{
    public event System.Action<int> ChestsAdded;

    public void Add(ChestData chest, int count, bool animate)
    {
        int[] chests = SaveManager.playerData.chests;
        chests[(int)chest.id] += count;
        SaveManager.SaveGame();
        if (ChestsAdded != null) ChestsAdded(count);
    }
}
