namespace NORDERIA.Gameplay
{
    public enum GameplayContext
    {
        World,
        Bloc,
        Pause
    }
}
