/*
 * Supplies the model's default data as a new save record reset by
 * DCPlayerSaveData.GenerateDefaultData.
 */
using UnityEngine;
using NorneRel.Data;

public class DCPlayerSaveDataModel : DataModelAbstract<DCPlayerSaveData>
{
    public override void GenerateDefaultData()
    {
        Data = new DCPlayerSaveData();
        Data.GenerateDefaultData();
    }
}
