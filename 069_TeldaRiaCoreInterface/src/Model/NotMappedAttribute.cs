/*
 * Marker attribute with no data; app_user puts it on computed members and on members carrying
 * JsonIgnore or DataMember.
 */
using System;

namespace TeldaRia.Core.Interface.Model
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event, AllowMultiple = false)]
    public class NotMappedAttribute : Attribute
    {
        public NotMappedAttribute()
        { }

    }
}
