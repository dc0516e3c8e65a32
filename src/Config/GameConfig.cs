/*
 * Asset created from the editor's asset menu that holds game settings, here the name of the scene
 * loaded when a new game starts.
 */
using UnityEngine;

namespace NORDERIA.Config
{
    [CreateAssetMenu(fileName = "GameConfig", menuName = "NORDERIA/Game Config")]
    public sealed class GameConfig : ScriptableObject
    {
        [Header("Escenas")]
        [Tooltip("Escena que se carga al iniciar una partida nueva (primer Iniciar).")]
        public string firstPlayableScene = "Game_Empty";
    }
}
