/*
 * Defines the command contract that dispatchers run or drop, and a base class that stamps each
 * command with a number from a process-wide counter.
 */
namespace ThreadingTools
{
    public interface ICommand
    {
        int SequenceNumer { get; }

        string GetName();

        void Proceed();

        void Drop();
    }

    public abstract class SequencedCommand : ICommand
    {
        private readonly int _sequenceNumber;
        private static int _staticSequenceNumber;

        public int SequenceNumer
        {
            get
            {
                return _sequenceNumber;
            }
        }

        public abstract string GetName();

        public abstract void Proceed();

        protected SequencedCommand()
        {
            // Every instance of every subclass draws from the one static counter; the first
            // command created gets 1.
            System.Threading.Interlocked.Increment(ref _staticSequenceNumber);
            _sequenceNumber = _staticSequenceNumber;
        }

        public virtual void Drop()
        {
        }

        public override string ToString()
        {
            return GetName();
        }
    }
}
