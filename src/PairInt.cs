using System;

/// <summary>
/// Two numbers that go together, such as a decor's category and option.
/// </summary>
[Serializable]
public class PairInt
{
    public int first;
    public int second;

    public PairInt(int first, int second)
    {
        this.first = first;
        this.second = second;
    }
}
