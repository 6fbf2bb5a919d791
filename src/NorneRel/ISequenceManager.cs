/*
 * Stores named lists of sequence handlers and starts one by key, passing a bool to an optional
 * callback.
 */
using System;
using System.Collections.Generic;

namespace NorneRel
{
	public interface ISequenceManager
	{
		void AddInitSequence(string sequenceKey, List<ISequenceHandler> initSequenceList);

		void Start(string sequenceKey, Action<bool> onCompleteCallback = null, params object[] extraArgs);

		void Dispose();
	}
}
