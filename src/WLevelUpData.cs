using System.Collections.Generic;

/// <summary>
/// What the level-up window hands out besides the +10 Max Energy it always shows.
/// </summary>
public class WLevelUpData
{
    public List<RegularData> rewards;
}
