using System;
using PostSharp.Aspects;
using ZENRIVAN.Tools.Time;

namespace FwLoaderCore
{
    /// <summary>
    /// Runs a function until it succeeds or a timeout passes, as <see cref="TimeoutAttribute"/> does for a
    /// marked method.
    /// </summary>
    public static class ThreadService
    {
        /// <summary>
        /// The clock the timeouts are measured with; it is the one <see cref="TimeoutAttribute"/> reads.
        /// </summary>
        public static ITimeService TimeService
        {
            get => TimeoutAttribute.timeService;
            set => TimeoutAttribute.timeService = value;
        }

        /// <summary>
        /// Runs func at least once and again until it returns true or timeoutMs passes, pausing delayMs
        /// between tries.
        /// </summary>
        public static bool InvokeTimeout(Func<bool> func, int timeoutMs, int delayMs = 0)
        {
            var args = new MethodInterceptionArgs(() => func());
            new TimeoutAttribute(timeoutMs, delayMs).OnInvoke(args);
            return (bool) args.ReturnValue;
        }
    }
}
