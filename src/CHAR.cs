/// <summary>
/// The characters who give quests; the number picks their portraits ("AllScene/CharacterIcons/dp_N", "dpbig_N").
/// </summary>
public enum CHAR
{
    Emma,
    Ryan,
    Rory,
    Lily,
    Mayor,
    Charlene
}
