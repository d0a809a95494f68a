/*
 * A serializable member entry with an id and display text, carried in button tags and drag data.
 */
using System;

namespace Grouping.Application.Model
{
    /// <summary>
    /// 分组Group项
    /// </summary>
    [Serializable]
    public class GroupItem
    {
        public string Id { get; set; }
        public string DisplayText { get; set; }
    }

}
