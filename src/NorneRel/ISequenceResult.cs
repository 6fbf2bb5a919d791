/*
 * The outcome of one sequence step, with its info, its id and a way to start the successor.
 */
namespace NorneRel
{
	public interface ISequenceResult
	{
		SequenceResult.Result ResultType { get; }

		SequenceInfo Info { get; }

		string GetSequenceID();

		bool StartSuccessor();
	}
}
