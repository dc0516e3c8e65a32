using UnityEngine;

namespace NORDERIA.UI.Cursor
{
    /// <summary>
    /// Asset de configuración del sistema de cursores.
    /// 5 entradas: OutGame, Pausa, InGame-Action, InGame-Perceive, InGame-Talk.
    /// </summary>
    [CreateAssetMenu(fileName = "CursorConfig", menuName = "NORDERIA/Config/Cursor Config")]
    public sealed class CursorConfig : ScriptableObject
    {
        [Header("Out Game")]
        [Tooltip("Cursor único en menús reales (MainMenu, popups).")]
        public CursorEntry outGameCursor;

        [Header("Pausa (OthersPanel)")]
        [Tooltip("Cursor en pausa. Suele ser la misma púa grande que outGameCursor, pero separado para poder diferenciarlo.")]
        public CursorEntry pauseCursor;

        [Header("In Game")]
        [Tooltip("Cursor Action (púa normal). Default in-game.")]
        public CursorEntry inGameAction;
        [Tooltip("Cursor Perceive (brain).")]
        public CursorEntry inGamePerceive;
        [Tooltip("Cursor Talk (micro).")]
        public CursorEntry inGameTalk;
    }

    /// <summary>
    /// Par on/off + opciones de resolución. El cursor de hover (glow) se sirve
    /// siempre como Texture2D plano.
    /// </summary>
    [System.Serializable]
    public sealed class CursorEntry
    {
        [Tooltip("Textura base (sin hover).")]
        public Texture2D textureOff;

        [Tooltip("Textura glow (hover con acción disponible). Si está vacía, se usa textureOff.")]
        public Texture2D textureOn;

        [Tooltip("Modo de renderizado del cursor. Auto decide según tamaño.")]
        public CursorMode cursorMode = CursorMode.Auto;

        [Tooltip("Punto activo del cursor, en píxeles desde la esquina superior izquierda del PNG.")]
        public Vector2 hotspot = Vector2.zero;
    }
}
