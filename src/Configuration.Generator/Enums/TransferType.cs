/*
 * Declares the transfer type enum, whose only member here is None.
 */
namespace Configuration.Generator.Enums
{
    public enum TransferType
    {
        None
    }
}
