/*
 * One step in a chain that handles a SequenceInfo, reports a result, and can hand off to a
 * successor.
 */
using System;

namespace NorneRel
{
	public interface ISequenceHandler
	{
		event Action<ISequenceResult> OnSequenceComplete;

		void HandleSequence(SequenceInfo sequenceInfo);

		void SetSuccessor(ISequenceHandler successor);
	}
}
