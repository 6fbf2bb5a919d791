/*
 * One sync call that Sync runs, with its success flag, result and module id.
 */
using System;

namespace NorneRel.Data
{
	public interface ISyncRequest
	{
		bool Successful { get; }

		string Result { get; }

		string ModuleID { get; }

		Action<ISyncRequest> OnComplete { get; }

		void Sync();
	}
}
