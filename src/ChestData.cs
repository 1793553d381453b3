/// <summary>
/// Chest kinds; the lower-case name + "_chest" is the chest's icon.
/// </summary>
public enum ChestID
{
    Bronze,
    Silver,
    Gold,
    Platinum
}

/// <summary>
/// A chest the player earns.
/// </summary>
public class ChestData
{
    public ChestID id;
}
