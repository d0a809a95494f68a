/*
 * Mutable pair of strings, ClassId and IP, both null until assigned.
 */
using System;

namespace TeldaRia.View.Main.ViewModels
{
    public class Data
    {
        public String ClassId { get; set; }
        public String IP { get; set; }

        public Data()
        {
        }
    }
}
