using System.Diagnostics;
using FwLoaderCore;
using Xunit;
using ZENRIVAN.Tools.Time;

namespace FwLoader.Tests
{
    public class ThreadServiceTests
    {
        public ThreadServiceTests()
        {
            ThreadService.TimeService = new TimeService();
        }

        [Fact]
        public void InvokeTimeoutReturnsAtFirstTrue()
        {
            var calls = 0;
            var watch = Stopwatch.StartNew();

            Assert.True(ThreadService.InvokeTimeout(() => ++calls == 3, 5000));
            Assert.Equal(3, calls);
            Assert.True(watch.ElapsedMilliseconds < 1000);
        }

        [Fact]
        public void InvokeTimeoutGivesFalseOnceTheTimeoutHasPassed()
        {
            var calls = 0;
            var watch = Stopwatch.StartNew();

            Assert.False(ThreadService.InvokeTimeout(() => { calls++; return false; }, 100, 10));
            Assert.True(watch.ElapsedMilliseconds >= 100);
            Assert.True(calls >= 1);
        }
    }
}
