/// <summary>
/// Marks the data of one row of a continuous list (a rank entry, a message, a friend row).
/// </summary>
public interface IContinuousListData
{
}
