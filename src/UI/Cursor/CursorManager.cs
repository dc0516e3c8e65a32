/*
 * Decides which cursor texture to show and applies it through UnityEngine.Cursor. It checks in a
 * fixed order: the pause context first, then a temporary override, then the out-of-game cursor,
 * then the in-game cursor the player selected. That selection is stored in the shared GameState.
 * Each setter updates its own state but reapplies the visual only after Initialize has succeeded;
 * before that, the system cursor is left alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NORDERIA.Bootstrap;
using NORDERIA.GameState;
using NORDERIA.Gameplay;

namespace NORDERIA.UI.Cursor
{
    public sealed class CursorManager : MonoBehaviour
    {
        private GameStateService _gameState;
        private CursorConfig _config;
        /// <summary>
        /// True only after Initialize has received both a GameStateService and a CursorConfig; it
        /// guards every visual update.
        /// </summary>
        private bool _isValid;
        private CursorContext _currentContext = CursorContext.OutGame;
        private CursorHoverState _hoverState = CursorHoverState.None;
        private GameplayContext _gameplayContext = GameplayContext.World;
        /// <summary>
        /// Null means no override; a value forces that in-game cursor, drawn in its glow variant,
        /// except while paused.
        /// </summary>
        private CursorType? _overrideCursor = null;
        public CursorContext CurrentContext => _currentContext;
        public CursorHoverState CurrentHoverState => _hoverState;
        public bool IsValid => _isValid;
        public GameplayContext CurrentGameplayContext => _gameplayContext;
        public bool IsPaused => _gameplayContext == GameplayContext.Pause;

        public CursorType SelectedCursor =>
            _gameState != null ? _gameState.Current.selectedCursor : CursorType.Action;

        public CursorType CurrentVisualCursor
        {
            get
            {
                // Follows the same order as ApplyCursorVisual but has no out-of-game case, so it
                // reports the selected cursor even outside the game.
                if (IsPaused) return CursorType.Pause;
                if (_overrideCursor.HasValue) return _overrideCursor.Value;
                return SelectedCursor;
            }
        }

        public event System.Action<CursorType> OnCursorChanged;

        public void Initialize(GameStateService gameState, CursorConfig config)
        {
            if (gameState == null)
            {
                Debug.LogError("[CursorManager] Initialize recibió GameStateService null.");
                _isValid = false;
                return;
            }

            // The state service is kept even when the config is missing, so SelectedCursor and
            // CycleCursor still work while nothing is drawn.
            _gameState = gameState;

            if (config == null)
            {
                Debug.LogError("[CursorManager] CursorConfig null. Cursor del sistema intacto.");
                _isValid = false;
                return;
            }

            _config = config;
            _isValid = true;

            ApplyCursorVisual();
        }

        public void SetContext(CursorContext context)
        {
            if (_currentContext == context) return;

            _currentContext = context;
            // Hover is cleared on a context change so a glow from the previous context does not
            // carry over.
            _hoverState = CursorHoverState.None;

            if (_isValid)
                ApplyCursorVisual();
        }

        public void SetGameplayContext(GameplayContext context)
        {
            if (_gameplayContext == context) return;

            _gameplayContext = context;

            if (context == GameplayContext.Pause)
                _hoverState = CursorHoverState.None;

            if (_isValid)
                ApplyCursorVisual();
        }

        public void SetPauseMode(bool isPaused)
        {
            // Turning pause off returns to World only if the context is Pause; a Bloc context is
            // left untouched.
            if (isPaused)
            {
                SetGameplayContext(GameplayContext.Pause);
            }

            else if (_gameplayContext == GameplayContext.Pause)
            {
                SetGameplayContext(GameplayContext.World);
            }
        }

        public void SetOverrideCursor(CursorType? cursor)
        {
            if (_overrideCursor == cursor) return;
            _overrideCursor = cursor;
            if (_isValid) ApplyCursorVisual();
        }

        public void CycleCursor(int direction)
        {
            if (direction == 0) return;
            // Cycling works only in game and outside pause. Positive directions go Action,
            // Perceive, Talk and back to Action, negative ones go the reverse way, and any other
            // stored value restarts at Action.
            if (_currentContext != CursorContext.InGame)   return;     
            if (IsPaused) return;  
            if (_gameState == null) return;

            var state = _gameState.Current;

            state.selectedCursor = state.selectedCursor switch
            {
                CursorType.Action =>
                    direction > 0 ? CursorType.Perceive : CursorType.Talk,
                CursorType.Perceive =>
                    direction > 0 ? CursorType.Talk : CursorType.Action,
                CursorType.Talk =>
                    direction > 0 ? CursorType.Action : CursorType.Perceive,
                _ => CursorType.Action
            };

            _hoverState = CursorHoverState.None;

            if (_isValid)
                ApplyCursorVisual();

            // The event is raised even when the cursor is not valid, since the selection in
            // GameState has still changed.
            OnCursorChanged?.Invoke(state.selectedCursor);
        }

        public void CycleCursor()
        {
            CycleCursor(1);
        }

        public void SetHoverState(CursorHoverState state)
        {
            if (_hoverState == state) return;

            _hoverState = state;

            if (_isValid)
                ApplyCursorVisual();
        }

        private void ApplyCursorVisual()
        {
            // Example: paused with hover Available uses the pause cursor's on texture; in game
            // with Talk selected and no hover uses Talk's off texture.
            if (!_isValid || _config == null) return;

            if (IsPaused)
            {
                bool pauseGlow = _hoverState == CursorHoverState.Available;
                ApplyEntry(_config.pauseCursor, pauseGlow);
                return;
            }

            if (_overrideCursor.HasValue)
            {
                var overrideEntry = _overrideCursor.Value switch
                {
                    CursorType.Action => _config.inGameAction,
                    CursorType.Perceive => _config.inGamePerceive,
                    CursorType.Talk => _config.inGameTalk,
                    _ => _config.inGameAction
                };
                ApplyEntry(overrideEntry, true);
                return;
            }

            if (_currentContext == CursorContext.OutGame)
            {
                bool generalGlow = _hoverState == CursorHoverState.Available;
                ApplyEntry(_config.outGameCursor, generalGlow);
                return;
            }

            var selected = SelectedCursor;

            var entry = selected switch
            {
                CursorType.Perceive => _config.inGamePerceive,
                CursorType.Talk => _config.inGameTalk,
                _ => _config.inGameAction
            };

            bool useGlow = _hoverState == CursorHoverState.Available;

            ApplyEntry(entry, useGlow);
        }

        private void ApplyEntry(CursorEntry entry, bool useGlow = false)
        {
            if (entry == null) return;

            // Falls back to the off texture when glow is wanted but no on texture exists; with no
            // usable texture the current cursor stays.
            var texture = useGlow && entry.textureOn != null
                ? entry.textureOn
                : entry.textureOff;

            if (texture == null) return;

            UnityEngine.Cursor.SetCursor(texture, entry.hotspot, entry.cursorMode);
        }
    }
}
