/// <summary>
/// An object that can write itself out as a JSON string.
/// </summary>
public interface IJsonSerializable
{
	string ToJson();
}
