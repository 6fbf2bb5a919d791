/*
 * Shares text, optionally with a url.
 */
namespace NorneRel.Sharing
{
	public interface ISharingContent
	{
		void Share(string text, string url = "");
	}
}
