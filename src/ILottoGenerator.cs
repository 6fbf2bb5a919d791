/// <summary>
/// Draws a lotto result and reports the waiting time in hours.
/// </summary>
public interface ILottoGenerator
{
	bool GetLottoResult();
	double WaitingTimeInHour();
}
