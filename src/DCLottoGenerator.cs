using UnityEngine;

/// <summary>
/// Draws the map piece search of a chapter gate: whether a map piece is found, and how long the
/// search takes before the result can be claimed.
/// </summary>
public class DCLottoGenerator : ILottoGenerator
{
    /// <summary>
    /// Chance that one search finds a map piece.
    /// </summary>
    const float MAP_PIECE_FOUND_CHANCE = 0.5f;

    /// <summary>
    /// Hours one search takes.
    /// </summary>
    const double SEARCH_TIME_IN_HOURS = 1.0;

    int gateId;

    public DCLottoGenerator(int gateId)
    {
        this.gateId = gateId;
    }

    public bool GetLottoResult()
    {
        bool found = Random.Range(0f, 1f) < MAP_PIECE_FOUND_CHANCE;
        Debug.Log("Map piece search for gate " + gateId + ": " + (found ? "found" : "not found"));
        return found;
    }

    public double WaitingTimeInHour()
    {
        return SEARCH_TIME_IN_HOURS;
    }
}
