using System.Threading;
using System.Threading.Tasks;

namespace System
{
    /// <summary>
    /// Steps run one after another, spaced by a period.
    /// </summary>
    public static class PeriodicTask
    {
        /// <summary>
        /// Runs the first action at once and each next one a period after the one before, on the
        /// caller's synchronization context when it has one (so UI-thread callers get their steps
        /// on the UI thread). A null action is a step that does nothing. The task ends after the
        /// last step; cancelling stops the steps not yet run.
        /// </summary>
        public static async Task RunSuccessive(TimeSpan period, CancellationToken cancellationToken, params Action[] actions)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                if (i > 0)
                    await Task.Delay(period, cancellationToken);
                if (actions[i] != null)
                    actions[i]();
            }
        }
    }
}
