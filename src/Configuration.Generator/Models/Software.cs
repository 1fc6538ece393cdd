/*
 * One software version with its XML root; HasDiffFor is true only when DiffFor holds another
 * version.
 */
using System;
using System.Xml.Linq;

namespace Configuration.Generator.Models
{
    public class Software
    {
        public Version Version { get; set; }

        public Version DiffFor { get; set; }

        public bool HasDiffFor => DiffFor != null;

        public XElement Root { get; set; }
    }
}
