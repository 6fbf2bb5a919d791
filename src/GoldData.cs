/// <summary>
/// Player gold balance as a user-data record, defaulting to zero.
/// </summary>
public class GoldData : IUserData
{
  public int Amount;

  public GoldData()
  {
  }

  public void GenerateDefaultData()
  {
    Amount = 0;
  }
}
