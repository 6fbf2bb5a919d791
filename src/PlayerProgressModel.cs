using NorneRel.Data;

/// <summary>
/// Data model that defines structure of the player's progress.
/// In this case all player's progress is mapped to UserProgress.
/// </summary>
internal class PlayerProgressModel : DataModelAbstract<UserProgress>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerProgressModel"/>
    /// class.
    /// </summary>
    public PlayerProgressModel ()
    {
    }

    /// <summary>
    /// Generates the default values of data structure.
    /// </summary>
    public override void GenerateDefaultData()
    {
        Data = new UserProgress ();
        Data.GenerateDefaultData();
    }
}
