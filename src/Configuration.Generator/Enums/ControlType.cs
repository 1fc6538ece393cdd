/*
 * Declares the control type enum, whose only member here is None.
 */
namespace Configuration.Generator.Enums
{
    public enum ControlType
    {
        None
    }
}
