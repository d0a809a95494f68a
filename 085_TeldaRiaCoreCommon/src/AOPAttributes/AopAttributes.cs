using System;

namespace TeldaRia.Core.Common.AOPAttributes
{
    /// <summary>
    /// Marks a method whose errors are caught and logged; the methods that carry it catch their own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TryCatchAttribute : Attribute { }

    /// <summary>
    /// Marks a method whose running time is logged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TimeAopAttribute : Attribute { }

    /// <summary>
    /// Marks a method whose calls are logged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogAopAttribute : Attribute { }
}
