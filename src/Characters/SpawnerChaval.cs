/*
 * Places the hero when a scene starts, using the spawn id the previous scene left in the shared
 * transition context. The id is consumed, so it applies to one scene load only. It is looked up in
 * the serialized list, with fallbacks to the 'default' entry and then to the first entry. A hero
 * with a NavMeshAgent is warped onto the nearest navmesh point; otherwise its transform is set
 * directly. The sprite animator, if present, then gets the entry's facing.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using NORDERIA.Bootstrap;

namespace NORDERIA.Characters
{
    public sealed class SpawnerChaval : MonoBehaviour
    {
        [Header("NavMesh")]
        [Tooltip("Radio de búsqueda del navmesh más cercano al spawn. Si el spawn está a menos de este radio del navmesh, se ajusta.")]
        [SerializeField] private float navMeshSampleRadius = 0.5f;

        [Header("Chaval")]
        [SerializeField] private Transform chaval;

        [Header("Spawns")]
        [Tooltip("Lista de puntos de aparición según el origen. Debe haber al menos uno con originId = 'default'.")]
        [SerializeField] private SpawnEntry[] spawns;

        [Header("Debug")]
        [SerializeField] private bool debugLogs;

        private void Start()
        {
            if (chaval == null)
            {
                return;
            }

            // Without AppRoot there is no transition context, so the hero stays where the scene
            // placed it.
            if (!AppRoot.Exists)
            {
                return;
            }

            if (spawns == null || spawns.Length == 0)
            {
                return;
            }

            // Consuming resets the stored id to empty, so a later scene with no new request falls
            // back to 'default'.
            var spawnId = AppRoot.Instance.SceneTransition.ConsumeNextSpawn();

            if (string.IsNullOrEmpty(spawnId))
            {
                spawnId = "default";
            }

            var selected = FindEntry(spawnId);

            if (selected == null)
            {
                selected = FindEntry("default");
            }

            if (selected == null)
            {
                // Last resort; it may still be null if the first slot is empty, which the next
                // check catches.
                selected = spawns[0];
            }

            if (selected == null || selected.spawnPoint == null)
            {
                Debug.LogWarning($"[SpawnerChaval] Falta el punto de spawn en '{gameObject.scene.name}'.");
                return;
            }

            var spawnPos = selected.spawnPoint.position;

            // Validate against navmesh
            var agent = chaval.GetComponent<NavMeshAgent>();

            if (agent != null)
            {
                // Warp moves the agent itself, so the agent and its transform agree on the new
                // position.
                if (NavMesh.SamplePosition(spawnPos, out var navHit, navMeshSampleRadius, NavMesh.AllAreas))
                {
                    if (!agent.Warp(navHit.position))
                    {
                        Debug.LogWarning($"[SpawnerChaval] Warp falló en '{gameObject.scene.name}' → {navHit.position}");
                    }
                }
                else
                {
                    agent.Warp(spawnPos);
                    Debug.LogWarning($"[SpawnerChaval] SamplePosition no encontró navmesh en '{gameObject.scene.name}' → {spawnPos}. Warp directo.");
                }
            }
            else
            {
                // Without an agent the transform moves directly and takes the spawn point's z as
                // well.
                chaval.position = spawnPos;
            }

            var anim = chaval.GetComponent<CharacterSpriteAnimator>();

            if (anim != null)
            {
                // The entry's faceRight goes through SetFacing, which maps it to flipX according
                // to how the art is drawn.
                anim.SetFacing(selected.faceRight);
            }

            if (debugLogs)
            {
                Debug.Log($"[SpawnerChaval] Spawn '{spawnId}' en {spawnPos} → Chaval en {chaval.position}");
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive match; the first matching entry wins, so later
        /// duplicates are never used.
        /// </summary>
        private SpawnEntry FindEntry(string id)
        {
            foreach (var entry in spawns)
            {
                if (entry != null && entry.originId == id)
                {
                    return entry;
                }
            }

            return null;
        }

        [Serializable]
        public sealed class SpawnEntry
        {
            [Tooltip("Identificador del origen. Ej: 'bedroom', 'hall', 'calle'. Usa 'default' para la aparición por defecto.")]
            public string originId = "default";

            [Tooltip("Dónde aparece Chaval.")]
            public Transform spawnPoint;

            [Tooltip("Si true, Chaval aparece mirando a la derecha.")]
            public bool faceRight = true;
        }
    }
}
