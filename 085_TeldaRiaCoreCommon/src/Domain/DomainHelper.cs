/*
 * Stores and reads named values in the current AppDomain's data slots, shared by name within that
 * domain.
 */
using System;

namespace TeldaRia.Core.Common.Domain
{
    /// <summary>
    /// Values stored in the current application domain.
    /// </summary>
    public class DomainHelper
    {
        public static T GetDomainValue<T>(string name)
        {
            var value = AppDomain.CurrentDomain.GetData(name);
            // A missing name gives default(T); a stored value of another type throws
            // InvalidCastException.
            return value == null ? default(T) : (T)value;
        }

        public static void SetDomainValue(string name, object value)
        {
            AppDomain.CurrentDomain.SetData(name, value);
        }
    }
}
