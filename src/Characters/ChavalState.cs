/*
 * Exposes the hero's mood as two values kept in the shared game state: the active mood and a base
 * mood that survives a temporary HurryUp. Initialize must receive the game-state service before
 * any setter is used; until then the getters return Balance and every setter logs an error and
 * does nothing. SetMood and SetBaseMood change the everyday mood, while EnterHurryUp and
 * RestoreBaseMood bracket a HurryUp period. OnMoodChanged fires only when the active mood actually
 * changes.
 */
using System;
using UnityEngine;
using NORDERIA.GameState;

namespace NORDERIA.Characters
{
    /// <summary>
    /// Adaptador entre GameState.ChavalMood (persistente, en GameState) y los
    /// consumidores de UI y gameplay.
    ///
    /// No guarda estado propio — lee y escribe directamente sobre <see cref="GameState"/>.
    /// Así el save es el único fuente de verdad y no hay duplicación.
    /// </summary>
    public sealed class ChavalState : MonoBehaviour
    {
        private GameStateService _gameState;
        /// <summary>
        /// Set only by a successful Initialize call; EnsureInitialized checks this flag rather than
        /// the service reference.
        /// </summary>
        private bool _initialized;

        /// <summary>Humor actual (puede ser HurryUp si hay minijuego activo).</summary>
        public ChavalMood CurrentMood =>
            _gameState != null ? _gameState.Current.chavalMood : ChavalMood.Balance;

        /// <summary>Humor base, ignorando el HurryUp temporal.</summary>
        public ChavalMood BaseMood =>
            _gameState != null ? _gameState.Current.baseMood : ChavalMood.Balance;

        /// <summary>
        /// Raised with the new active mood; listeners are not told about base-mood changes that
        /// leave the active mood as it was.
        /// </summary>
        public event Action<ChavalMood> OnMoodChanged;

        public void Initialize(GameStateService gameState)
        {
            if (gameState == null)
            {
                Debug.LogError("[ChavalState] Initialize recibió GameStateService null.");
                return;
            }

            _gameState = gameState;
            _initialized = true;
        }

        public void SetMood(ChavalMood mood)
        {
            if (!EnsureInitialized()) return;

            var state = _gameState.Current;

            // Setting the mood already active is a no-op: no event and no base-mood write happen.
            if (state.chavalMood == mood)
            {
                return;
            }

            state.chavalMood = mood;

            // Si NO estamos en HurryUp, también actualizamos el humor base.
            // Si estamos en HurryUp (minijuego activo), mantenemos el baseMood
            // sin tocar para que se restaure correctamente al volver.
            if (mood != ChavalMood.HurryUp)
            {
                // Example: base Balance, EnterHurryUp, then SetMood(HurryUp) again stops at the
                // check above, and base stays Balance for RestoreBaseMood.
                state.baseMood = mood;
            }

            OnMoodChanged?.Invoke(mood);
        }

        /// <summary>
        /// Actualiza el baseMood sin tocar el chavalMood actual.
        /// Útil para cuando el HurryUp está activo y el humor base cambia.
        /// </summary>
        public void SetBaseMood(ChavalMood mood)
        {
            if (!EnsureInitialized()) return;

            var state = _gameState.Current;
            // The base mood is written unconditionally, even when it equals the stored value.
            state.baseMood = mood;

            // Si no estamos en HurryUp, el mood activo también cambia.
            if (state.chavalMood != ChavalMood.HurryUp && state.chavalMood != mood)
            {
                // Example: with active mood Balance, a new base mood replaces both values and
                // fires the event; with active mood HurryUp only baseMood changes, and listeners
                // hear of it only when RestoreBaseMood runs.
                state.chavalMood = mood;
                OnMoodChanged?.Invoke(mood);
            }
        }

        /// <summary>
        /// Activa el estado HurryUp (minijuego activo). No modifica baseMood.
        /// </summary>
        public void EnterHurryUp()
        {
            if (!EnsureInitialized()) return;

            var state = _gameState.Current;

            // Entering twice is ignored, so baseMood keeps the mood from before the first entry.
            if (state.chavalMood == ChavalMood.HurryUp)
            {
                return;
            }

            state.chavalMood = ChavalMood.HurryUp;
            OnMoodChanged?.Invoke(ChavalMood.HurryUp);
        }

        /// <summary>
        /// Restaura el humor base al terminar un minijuego. Si ya no estaba en
        /// HurryUp, no hace nada.
        /// </summary>
        public void RestoreBaseMood()
        {
            if (!EnsureInitialized()) return;

            var state = _gameState.Current;

            if (state.chavalMood != ChavalMood.HurryUp)
            {
                return;
            }

            // Example: base Balance, EnterHurryUp, then RestoreBaseMood puts the active mood back
            // to Balance and raises the event with Balance.
            state.chavalMood = state.baseMood;
            OnMoodChanged?.Invoke(state.baseMood);
        }

        // ========================================================================
        // PRIVATE
        // ========================================================================

        private bool EnsureInitialized()
        {
            if (_initialized)
            {
                return true;
            }

            Debug.LogError("[ChavalState] No inicializado. Llama a Initialize() antes de usar.");
            return false;
        }
    }
}
