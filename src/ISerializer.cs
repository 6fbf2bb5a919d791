public interface ISerializer
{
	string Encode(object obj);
	T Decode<T>(string serializedData);
}
