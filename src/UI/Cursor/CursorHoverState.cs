/*
 * Declares three cursor hover states; None is the default value 0.
 */
namespace NORDERIA.UI.Cursor
{
    public enum CursorHoverState
    {
        None,
        Available,
        NotAvailable
    }
}
