// Stand-in for PostSharp.Aspects (PostSharp is not served here). The compile-time weaver is not
// rebuilt: whoever calls OnInvoke hands the intercepted method in as a delegate, as the weaver would.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class MethodInterceptionAspect : Attribute
    {
        public virtual bool CompileTimeValidate(MethodBase method)
        {
            return true;
        }

        public virtual void OnInvoke(MethodInterceptionArgs args)
        {
            args.Proceed();
        }
    }

    public class MethodInterceptionArgs
    {
        private readonly Func<object> _method;

        public MethodInterceptionArgs(Func<object> method)
        {
            _method = method ?? throw new ArgumentNullException(nameof(method));
        }

        public object ReturnValue { get; set; }

        /// <summary>
        /// Runs the intercepted method and stores its result in ReturnValue.
        /// </summary>
        public void Proceed()
        {
            ReturnValue = _method();
        }
    }
}
