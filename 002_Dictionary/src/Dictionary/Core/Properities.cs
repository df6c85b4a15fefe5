/*
 * A flat set of settable properties with no logic or validation. Until set, the strings are null,
 * the integers zero and Date is DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Dictionary.Core
{
    public class Properities
    {
        public Properities()
        {
        }

        public string Version { get; set; }
        public string Edition { get; set; }
        public int LangCombination { get; set; }
        public int Lang1ID { get; set; }
        public int Lang2ID { get; set; }
        public int Demo { get; set; }
        public string FreeDicts { get; set; }
        public string AvailableDicts { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
    }
}
