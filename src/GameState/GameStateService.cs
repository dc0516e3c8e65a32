/*
 * Holds the single mutable GameState for the session. LoadState swaps a state in and falls back to
 * defaults on null, and ResetToDefaults replaces it with a new one.
 */
using UnityEngine;

namespace NORDERIA.GameState
{
    [System.Serializable]
    public sealed class GameState
    {
        public float timeRemaining;
        public TimeState timeState;
        public string currentMapId;
        public bool isInventoryOpen;
        public ChavalMood chavalMood = ChavalMood.Balance;
        public ChavalMood baseMood = ChavalMood.Balance;
        public CursorType selectedCursor = CursorType.Action;
    }

    public sealed class GameStateService : MonoBehaviour
    {
        private GameState _current = new GameState();

        public GameState Current => _current;
        public void LoadState(GameState state)
        {
            _current = state ?? new GameState();
        }
        public GameState CaptureState()
        {
            // Returns the live instance, not a copy, so later changes show up in what was
            // captured.
            return _current;
        }
        public void ResetToDefaults()
        {
            _current = new GameState();
        }
    }
}
