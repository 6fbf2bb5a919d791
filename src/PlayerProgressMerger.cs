using NorneRel.Data;

/// <summary>
/// Player progress merger.
/// </summary>
public class PlayerProgressMerger : DataMergerAbstract<UserProgress>
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PlayerProgressMerger"/> class.
    /// </summary>
    public PlayerProgressMerger()
    {
    }
}
