/*
 * Holds a scene's two spawn points, a default one and a custom one, each with a flag for whether
 * the hero should face right there, exposed read-only to other components.
 */
using UnityEngine;

namespace NORDERIA.Characters
{
    public sealed class RoomPoints : MonoBehaviour
    {
        [Header("Default spawn")]
        [SerializeField] private Transform defaultSpawn;
        [SerializeField] private bool defaultSpawnFaceRight = true;

        [Header("Custom spawn")]
        [SerializeField] private Transform customSpawn;
        [SerializeField] private bool customSpawnFaceRight = true;

        public Transform DefaultSpawn => defaultSpawn;
        public bool DefaultSpawnFaceRight => defaultSpawnFaceRight;
        public Transform CustomSpawn => customSpawn;
        public bool CustomSpawnFaceRight => customSpawnFaceRight;
    }
}
