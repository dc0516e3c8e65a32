/*
 * Declares two menu contexts, OutGame and InGame, numbered 0 and 1.
 */
namespace NORDERIA.Menu
{
    public enum MenuContext
    {
        OutGame,
        InGame
    }
}
