namespace DalreDex.Core.Signal
{
    public partial class MultiMessageSignaller
    {
        /// <summary>
        /// Non-generic base of the per-message-type signal lists, so one dictionary can hold them all.
        /// </summary>
        private interface ISignalList
        {
        }
    }
}
