/*
 * Holds one spawn id between scene loads: the departing scene sets it, and the arriving scene
 * reads it once, which resets it to empty.
 */
namespace NORDERIA.Bootstrap
{
    public sealed class SceneTransitionContext
    {
        public string NextSpawnId { get; private set; } = "";

        public void SetNextSpawn(string spawnId)
        {
            NextSpawnId = spawnId;
        }

        public string ConsumeNextSpawn()
        {
            var result = NextSpawnId;
            NextSpawnId = "";
            return result;
        }
    }
}
