/// <summary>
/// Supplies the device, advertising and platform identifiers as strings.
/// </summary>
public interface IUniqueIDProducer
{
	string GetDeviceID();
	string GetAdvertisingID();
	string GetPlatformID();
}
