/*
 * These tests run TimeoutAttribute.OnInvoke directly on arguments built from a counting lambda.
 * They check that it stops as soon as the wrapped method returns true, and that it returns false
 * once the time limit has run out.
 */
using System.Diagnostics;
using PostSharp.Aspects;
using Xunit;
using ZENRIVAN.Tools.Time;

namespace FwLoader.Tests
{
    public class TimeoutAttributeTests
    {
        public TimeoutAttributeTests()
        {
            // Set before each test, because the attribute reads its clock from this static field.
            TimeoutAttribute.timeService = new TimeService();
        }

        [Fact]
        public void ReturnsAtFirstTrueWithoutWaitingOutTheTimeout()
        {
            var calls = 0;
            var args = new MethodInterceptionArgs(() => ++calls == 2);
            var watch = Stopwatch.StartNew();

            new TimeoutAttribute(5000).OnInvoke(args);

            Assert.True((bool)args.ReturnValue);
            Assert.Equal(2, calls);
            // The second call returns true, and an elapsed time far below the 5000 ms limit shows
            // it did not wait for the timeout.
            Assert.True(watch.ElapsedMilliseconds < 1000);
        }

        [Fact]
        public void GivesFalseOnceTheTimeoutHasPassed()
        {
            var calls = 0;
            var args = new MethodInterceptionArgs(() => { calls++; return false; });
            var watch = Stopwatch.StartNew();

            new TimeoutAttribute(100, 10).OnInvoke(args);

            Assert.False((bool)args.ReturnValue);
            // When the method never succeeds, false is expected only after at least the full 100
            // ms has passed.
            Assert.True(watch.ElapsedMilliseconds >= 100);
            Assert.True(calls >= 1);
        }
    }
}
