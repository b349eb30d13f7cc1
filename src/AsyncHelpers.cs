using System;
using System.Threading.Tasks;

namespace ElbeRel
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Blocks the calling thread until the task is done and returns its result. The task runs on the
        /// thread pool, so its continuations never wait for the blocked thread.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
