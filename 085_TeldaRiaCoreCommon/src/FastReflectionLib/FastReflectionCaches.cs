/*
 * Keeps one MethodInvoker per MethodInfo in a shared thread-safe cache; each invoker calls its
 * method through MethodInfo.Invoke.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace TeldaRia.Core.Common.FastReflectionLib
{
    public static class FastReflectionCaches
    {
        public static MethodInvokerCache MethodInvokerCache { get; } = new MethodInvokerCache();
    }

    /// <summary>
    /// One invoker per method, made on first use.
    /// </summary>
    public class MethodInvokerCache
    {
        private readonly ConcurrentDictionary<MethodInfo, MethodInvoker> _invokers = new ConcurrentDictionary<MethodInfo, MethodInvoker>();

        public MethodInvoker Get(MethodInfo method)
        {
            // Under a race GetOrAdd may run the factory twice, but only one invoker is stored and
            // both callers get that one.
            return _invokers.GetOrAdd(method, m => new MethodInvoker(m));
        }
    }

    public class MethodInvoker
    {
        private readonly MethodInfo _method;

        public MethodInvoker(MethodInfo method)
        {
            _method = method;
        }

        public object Invoke(object instance, params object[] parameters)
        {
            // Exceptions thrown by the called method arrive wrapped in TargetInvocationException.
            return _method.Invoke(instance, parameters);
        }
    }
}
