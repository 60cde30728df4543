namespace ThreadingTools
{
    public interface ICommand
    {
        /// <summary>
        /// Member name is kept as spelled.
        /// </summary>
        int SequenceNumer { get; }

        string GetName();

        void Proceed();

        /// <summary>
        /// Not called by the worker shown here.
        /// </summary>
        void Drop();
    }
}
