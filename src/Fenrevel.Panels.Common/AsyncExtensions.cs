/*
 * Makes a CancellationToken awaitable: awaiting it resumes the async method once the token is
 * cancelled, and the await then ends with OperationCanceledException, so the method finishes as
 * cancelled.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Fenrevel.Panels.Common
{
    public static class AsyncExtensions
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static CancellationTokenAwaiter GetAwaiter(this CancellationToken ct)
        {
            return new CancellationTokenAwaiter { CancellationToken = ct };
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public struct CancellationTokenAwaiter : INotifyCompletion, ICriticalNotifyCompletion
        {
            internal CancellationToken CancellationToken;

            public CancellationTokenAwaiter(CancellationToken cancellationToken)
            {
                CancellationToken = cancellationToken;
            }

            /// <summary>
            /// Called by the await after it resumes, and it throws in every case, so an awaited
            /// token never yields a value; the InvalidOperationException only appears if GetResult
            /// runs before cancellation.
            /// </summary>
            public object GetResult()
            {
                // Throwing OperationCanceledException makes the awaiting async method end as cancelled
                // rather than faulted
                if (IsCompleted)
                {
                    throw new OperationCanceledException();
                }

                throw new InvalidOperationException("The cancellation token has not yet been cancelled.");
            }

            /// <summary>
            /// True when the token is already cancelled, so the await skips OnCompleted and calls
            /// GetResult at once.
            /// </summary>
            public bool IsCompleted => CancellationToken.IsCancellationRequested;

            public void OnCompleted(Action continuation)
            {
                // The continuation runs when the token is cancelled; a token that is never
                // cancelled never resumes the awaiting method.
                CancellationToken.Register(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                CancellationToken.Register(continuation);
            }
        }
    }
}
