/// <summary>
/// Names boost kinds; explicit values make default(BoostType) ExtraMoves, not None, which is nine.
/// </summary>
public enum BoostType
{
    ExtraMoves = 0,
    Packages = 1,
    Stripes = 2,
    ExtraTime = 3,
    Bomb = 4,
    Colorful_bomb = 5,
    Hand = 6,
    Random_color = 7,
    Colorful_bomb_select = 8,
    None = 9,
}
