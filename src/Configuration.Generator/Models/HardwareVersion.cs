/*
 * Holds a comma-separated Attributes string; ParseAttributes splits it into trimmed, non-empty
 * entries, so null yields none and "A, ,B" yields A and B.
 */
using System;
using System.Collections.Generic;

namespace Configuration.Generator.Models
{
    public class HardwareVersion
    {
        public string Attributes { get; set; }

        public IEnumerable<string> ParseAttributes()
        {
            return (Attributes ?? string.Empty).Split(',',
                StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
