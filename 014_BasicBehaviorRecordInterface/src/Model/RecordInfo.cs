/*
 * Holds one recorded action: its key, time, action id and a map of string details.
 */
using System;
using System.Collections.Generic;

namespace BasicBehaviorRecord.Interface.Model
{
    public class RecordInfo
    {
        public string Key { get; set; }

        public DateTime ActTime { get; set; }

        public string ActId { get; set; }
        public Dictionary<string, string> Value { get; set; }
    }
}
