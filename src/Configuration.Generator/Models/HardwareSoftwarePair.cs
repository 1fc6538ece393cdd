/*
 * Pairs one software with the hardware version string it is compiled for.
 */
namespace Configuration.Generator.Models
{
    public class HardwareSoftwarePair
    {
        public Software Software { get; set; }

        public string HardwareVersion { get; set; }
    }
}
