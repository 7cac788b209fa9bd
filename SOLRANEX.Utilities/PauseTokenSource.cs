/*
 * Lets one side pause and resume asynchronous work. A non-null TaskCompletionSource means paused,
 * and waiters receive its task, which completes when the pause is lifted.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SOLRANEX.Utilities
{
    public class PauseTokenSource
    {
        internal readonly static Task s_completedTask = Task.FromResult(true);
        TaskCompletionSource<bool> m_paused;

        public bool IsPaused
        {
            get { return m_paused != null; }
            set
            {
                if (value)
                {
                    // Installs a new source only if none exists, so pausing twice keeps the task
                    // that earlier waiters already hold.
                    Interlocked.CompareExchange(ref m_paused, new TaskCompletionSource<bool>(), null);
                }
                else
                {
                    while (true)
                    {
                        var tcs = m_paused;
                        if (tcs == null) return;
                        // Detaches the current source atomically before completing it. If another
                        // thread swapped it in the meantime, the loop rereads and retries.
                        if (Interlocked.CompareExchange(ref m_paused, null, tcs) == tcs)
                        {
                            tcs.SetResult(true);
                            break;
                        }
                    }
                }
            }
        }

        public PauseToken Token { get { return new PauseToken(this); } }

        internal Task WaitWhilePausedAsync()
        {
            var cur = m_paused;
            return cur != null ? cur.Task : s_completedTask;
        }
    }
}
