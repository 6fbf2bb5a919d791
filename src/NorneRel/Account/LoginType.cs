/*
 * How the player is logged in: offline, online by device, or online through social.
 */
namespace NorneRel.Account
{
	public enum LoginType
	{
		Offline,
		OnlineDevice,
		OnlineSocial,
	}
}
