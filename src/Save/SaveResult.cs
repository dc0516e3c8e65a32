/*
 * Declares three save outcomes; Success is the default value 0.
 */
namespace NORDERIA.Save
{
    public enum SaveResult
    {
        Success,
        Failed,
        SlotCorrupted
    }
}
