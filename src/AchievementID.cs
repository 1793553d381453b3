/// <summary>
/// Names ten achievements, numbered from zero in listed order, so reordering renumbers them.
/// </summary>
public enum AchievementID
{
    NumeroUnoFan,
    ProfessionalNumismatist,
    BiggestJumbleSaleEver,
    MansionDecorator,
    SweetBeekeeper,
    SolitaireMania,
    TreasureHunt,
    HomeMakeoverGuru,
    MaterialGirl,
    HiddenObjectJedi
}
