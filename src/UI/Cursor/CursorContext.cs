/*
 * Declares two cursor contexts, OutGame and InGame, numbered 0 and 1.
 */
namespace NORDERIA.UI.Cursor
{
    public enum CursorContext
    {
        OutGame,
        InGame
    }
}
