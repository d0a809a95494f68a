/*
 * Attribute that tags an interface or class with a category string and a description, at most once
 * per type and not inherited by subclasses.
 */
using System;

namespace TeldaRia.Core.Interface
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CategoryInfoAttribute : Attribute
    {
        public string Category { get; set; }
        public string Describtion { get; set; }
        public CategoryInfoAttribute(string category, string describtion)
        {
            Category = category;
            Describtion = describtion;
        }
    }
}
