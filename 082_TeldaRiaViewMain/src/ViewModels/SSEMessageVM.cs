/*
 * Bundles an event id, message text and a nested Data into one mutable record, all null until set.
 */
using System;
using TeldaRia.View.Main.ViewModels;

namespace TeldaRia.View.Main.ViewModels
{
    public class SSEMessageVM
    {
        public String EventId { get; set; }
        public Data Data { get; set; }
        public String EventMsg { get; set; }

        public SSEMessageVM()
        {
        }
    }
}
