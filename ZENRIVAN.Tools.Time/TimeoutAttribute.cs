using System;
using System.Threading;
using PostSharp.Aspects;
using PostSharp.Extensibility;

namespace ZENRIVAN.Tools.Time
{
    /// <summary>
    ///     Отдельные методы, отмеченные данным атрибутом будут возвращать false, если логика не была выполнена в установленное время в любом случае.
    ///     Примять к методам, возвращающим bool.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class TimeoutAttribute : MethodInterceptionAspect
    {
        /// <summary>
        /// Shared by every use of the attribute and read on each call; it must be set before any
        /// marked method runs.
        /// </summary>
        public static ITimeService timeService { get; set; }

        private readonly int _timeout;
        private readonly int _delay;

        /// <param name="timeout">Таймаут в миллисекундах</param>
        /// <param name="delay">Таймаут между вызовами метода, 0 - без таймаута</param>
        public TimeoutAttribute(int timeout, int delay = 0)
        {
            _timeout = timeout;
            _delay = delay;
        }


        public override bool CompileTimeValidate(System.Reflection.MethodBase method)
        {
            var methodInfo = ((System.Reflection.MethodInfo)method);

            if (methodInfo.ReturnType == typeof(bool))
                return true;

            // Raises a build error, so a marked method returning anything else never compiles.
            Message.Write(MessageLocation.Of(methodInfo), SeverityType.Error, "CUSTOM02",
                "Невозможно применить атрибут [{0}({1})] к методу {2}. " +
                "Метод должен возвращать значение типа bool.", GetType().Name.Replace("Attribute", ""), _timeout, method);

            return false;
        }


        public override sealed void OnInvoke(MethodInterceptionArgs args)
        {
            var startTime = timeService.utcNow;
            // Do-while runs the method at least once, even when timeout is zero or negative.
            do {
                args.Proceed();
                if ((bool) args.ReturnValue) {
                    return;
                }
                // Zero or negative delay retries without pausing.
                if (_delay > 0) {
                    Thread.Sleep(_delay);
                }
            } while ((timeService.utcNow - startTime).TotalMilliseconds < _timeout);
            // Kept as false after every try failed.
            args.ReturnValue = false;
        }
    }
}
