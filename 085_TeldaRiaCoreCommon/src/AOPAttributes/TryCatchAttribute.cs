using System;

namespace TeldaRia.Core.Common.AOPAttributes
{
    /// <summary>
    /// Marks a method whose exceptions an aspect weaver would catch and log. No weaver runs in this
    /// build, so the attribute only marks the method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TryCatchAttribute : Attribute
    {
    }
}
