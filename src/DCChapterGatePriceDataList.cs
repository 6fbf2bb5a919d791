/*
 * Serializable list and entry types holding, for each chapter gate id, its price in gold and in
 * three resources.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("DCChapterGatePriceDataList")]
public class DCChapterGatePriceDataList : System.Collections.Generic.List<DCChapterGatePriceData>
{
}

[Serializable]
public class DCChapterGatePriceData
{
    public int goldCost;
    public int coralReefCost;
    public int pearlCost;
    public int shellCost;
    public int gateId;
}
