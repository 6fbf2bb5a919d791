/*
 * BOTH is OFFLINE | ONLINE, which is 1 | 2 and gives 3, so a test for either bit passes on BOTH.
 */
using System;

namespace NorneRel.Data
{
	[Flags]
	public enum SyncMode
	{
		NONE = 0x0,
		OFFLINE = 0x1,
		ONLINE = 0x2,
		BOTH = 0x1 | 0x2
	}
}
