/*
 * Base class for one step in a chain of startup sequences. HandleSequence records the incoming
 * SequenceInfo, and a subclass later calls EndSequence. That raises OnSequenceComplete with a
 * SequenceResult carrying this step's ID, its outcome, the successor and the same info, so the
 * listener can start the next step.
 */
using System;

namespace NorneRel
{
    public abstract class SequenceHandler : ISequenceHandler
    {
        public event Action<ISequenceResult> OnSequenceComplete;

        public string SequenceID
        {
            get;
            protected set;
        }

        private ISequenceHandler successor;
        private SequenceInfo info;

        /// <summary>
        /// Overrides must call this first; otherwise EndSequence reports a null info.
        /// </summary>
        public virtual void HandleSequence(SequenceInfo info)
        {
            this.info = info;
        }

        public void SetSuccessor(ISequenceHandler successor)
        {
            this.successor = successor;
        }

        protected void EndSequence(bool success)
        {
            // true maps to Handled and false to NotHandled.
            SequenceResult.Result result = (success) ? SequenceResult.Result.Handled : SequenceResult.Result.NotHandled;
            ISequenceResult sequenceResult = new SequenceResult(SequenceID, result, successor, info);
			if (OnSequenceComplete != null)
			{
				OnSequenceComplete(sequenceResult);
			}
		}
    }
}
