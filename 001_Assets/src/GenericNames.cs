using System;

/// <summary>
/// Names given to fleets and their commanders: the rank of each fleet level (Novice, Seasoned,
/// Veteran, Elite), its short form, and surnames suggested for new fleets.
/// </summary>
public static class GenericNames
{
    public static readonly string[] Ranks = { "Lieutenant", "Commander", "Captain", "Admiral" };

    public static readonly string[] ShortRanks = { "Lt.", "Cdr.", "Capt.", "Adm." };

    private static readonly string[] LastNames =
    {
        "Adams", "Baker", "Carter", "Chen", "Dalton", "Evans", "Fischer", "Garcia", "Hayes", "Ivanov",
        "Jensen", "Kato", "Larsen", "Moreau", "Novak", "Okafor", "Park", "Quinn", "Reyes", "Sato",
        "Tanaka", "Ueda", "Vance", "Walker", "Xu", "Young", "Zimmer"
    };

    private static readonly Random Random = new Random();

    public static string GetRandomLastName()
    {
        return LastNames[Random.Next(LastNames.Length)];
    }
}
