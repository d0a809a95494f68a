using System;

namespace TeldaRia.Core.Common.CleanAop
{
    /// <summary>
    /// Marks a class whose methods carry the attributes of TeldaRia.Core.Common.AOPAttributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AopInterceptAttribute : Attribute { }
}

namespace TeldaRia.Core.Common.CleanAop.Intercepts
{
    /// <summary>
    /// Marks a view model whose property changes are announced through its Notice base.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyNotifyInterceptAttribute : Attribute { }
}
