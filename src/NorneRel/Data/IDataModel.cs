/*
 * A data model that converts to and from a string and can generate default data.
 */
namespace NorneRel.Data
{
	public interface IDataModel
	{
		string Serialize();

		void Deserialize(string dataString);

		void GenerateDefaultData();
	}
}
