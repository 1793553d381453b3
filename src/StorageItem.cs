/// <summary>
/// A stack of one kind of item in the player's storage.
/// </summary>
[System.Serializable]
public class StorageItem
{
    public StorageItemType type;
    public string name;
    public int count;
    public int idx;
}
