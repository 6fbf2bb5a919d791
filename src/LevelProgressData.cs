
/// <summary>
/// Score and play count for one level. Both setters only accept larger values, e.g. Score 300 then
/// 200 keeps 300. Only a higher score raises ShouldBeSynced, and the constructor taking a level id
/// sets it from the start.
/// </summary>
public class LevelProgressData
{

  private int score;
  private int playCount;

  public LevelProgressData()
  {

  }

  public LevelProgressData(int LevelID, int Score = 0, int PlayCount = 0)
  {
    this.LevelID = LevelID;
    this.Score = Score;
    this.PlayCount = PlayCount;
    this.ShouldBeSynced = true;
  }

  public int LevelID { get; set; }
  public int Score
  {
    get
    {
      return score;
    }
    set
    {
      if (value > score)
      {
        ShouldBeSynced = true;
        score = value;
      }
    }
  }
  public int PlayCount
  {
    get
    {
      return playCount;
    }
    set
    {
      if (value > playCount)
      {
        playCount = value;
      }
    }
  }

  public bool ShouldBeSynced { get; set; }
}
