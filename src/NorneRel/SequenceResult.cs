/*
 * Outcome of one sequence step, holding its ID, its result, and the successor and info needed to
 * continue the chain.
 */
namespace NorneRel
{
    public class SequenceResult : ISequenceResult
    {
        public enum Result
        {
            Handled,
            NotHandled
        }

        private string sequenceID;
        private Result result;
        private ISequenceHandler successor;
        private SequenceInfo sequenceInfo;

        public SequenceResult(string sequenceID, Result result, ISequenceHandler successor, SequenceInfo info)
        {
            this.sequenceID = sequenceID;
            this.result = result;
            this.successor = successor;
            this.sequenceInfo = info;
        }

        public SequenceInfo Info
        {
            get
            {
                return sequenceInfo;
            }
        }

        public string GetSequenceID()
        {
            return sequenceID;
        }

        /// <summary>
        /// Passes the same SequenceInfo on to the successor, so every handler in a chain reads the
        /// same arguments; returns false at the end of the chain.
        /// </summary>
        public bool StartSuccessor()
        {
            if (successor != null)
            {
                successor.HandleSequence(sequenceInfo);
                return true;
            }

            return false;
        }

        public Result ResultType
        {
            get
            {
                return result;
            }
        }
    }
}
