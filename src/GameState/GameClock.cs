/*
 * Runs a countdown whose value lives in the shared GameState held by the application root, not in
 * this component. StartCountdown sets the time and starts the clock. Update then subtracts frame
 * time and clamps at zero. It raises OnTimeChanged on every running frame and OnTimeStateChanged
 * only when the state changes between Normal, Warning and Expired. Reaching Expired stops the
 * clock; without an application root, reads return defaults and writes are skipped.
 */
using NORDERIA.Bootstrap;
using UnityEngine;

namespace NORDERIA.GameState
{
    public sealed class GameClock : MonoBehaviour
    {
        [Header("Configuración")]
        [Tooltip("Segundos restantes a partir de los cuales se pasa a TimeState.Warning. Por defecto 10s. Configurable en runtime con SetWarningThreshold.")]
        [SerializeField] private float warningThreshold = 10f;

        /// <summary>
        /// Only local state; the remaining time and its state live in GameState, so loading or
        /// resetting that state changes what this clock counts.
        /// </summary>
        private bool _isRunning;

        public float TimeRemaining
        {
            get
            {
                var gs = GetGameStateService();
                return gs != null ? gs.Current.timeRemaining : 0f;
            }
        }
        public TimeState CurrentTimeState
        {
            get
            {
                var gs = GetGameStateService();
                return gs != null ? gs.Current.timeState : TimeState.Normal;
            }
        }
        public bool IsRunning => _isRunning;

        public event System.Action<float> OnTimeChanged;
        public event System.Action<TimeState> OnTimeStateChanged;

        private void Update()
        {
            if (!_isRunning)
                return;

            var gs = GetGameStateService();
            if (gs == null)
                return;

            // GameState is a class, so edits through state write straight into the shared
            // instance.
            var state = gs.Current;

            if (state.timeState == TimeState.Expired)
                return;

            state.timeRemaining -= Time.deltaTime;

            if (state.timeRemaining < 0f)
                state.timeRemaining = 0f;

            OnTimeChanged?.Invoke(state.timeRemaining);

            var next = EvaluateTimeState(state.timeRemaining);

            if (next != state.timeState)
            {
                state.timeState = next;
                OnTimeStateChanged?.Invoke(next);

                if (next == TimeState.Expired)
                    _isRunning = false;
            }
        }

        private TimeState EvaluateTimeState(float remaining)
        {
            // Example with the default threshold of 10: 12 s is Normal, 10 s or 7.5 s is Warning,
            // and 0 is Expired.
            if (remaining <= 0f)
                return TimeState.Expired;

            if (remaining <= warningThreshold)
                return TimeState.Warning;

            return TimeState.Normal;
        }

        public void StartCountdown(float duration)
        {
            var gs = GetGameStateService();
            if (gs == null)
                return;

            gs.Current.timeRemaining = duration;
            gs.Current.timeState = TimeState.Normal;
            _isRunning = true;

            OnTimeChanged?.Invoke(duration);
            OnTimeStateChanged?.Invoke(TimeState.Normal);
        }

        /// <summary>Ajusta el umbral de Warning en runtime sin recompilar.</summary>
        public void SetWarningThreshold(float seconds)
        {
            // A threshold of zero leaves only Normal and Expired reachable, since zero remaining
            // is checked as Expired first.
            warningThreshold = Mathf.Max(0f, seconds);
        }

        public void PauseCountdown()
        {
            _isRunning = false;
        }

        public void ResumeCountdown()
        {
            // Resuming after Expired has no effect, because Update still skips an expired state
            // until StartCountdown.
            _isRunning = true;
        }

        public void StopCountdown()
        {
            _isRunning = false;
        }

        public void ResetClock()
        {
            var gs = GetGameStateService();
            if (gs == null)
                return;

            gs.Current.timeRemaining = 0f;
            gs.Current.timeState = TimeState.Normal;
            _isRunning = false;

            OnTimeChanged?.Invoke(0f);
            OnTimeStateChanged?.Invoke(TimeState.Normal);
        }

        private static GameStateService GetGameStateService()
        {
            if (!AppRoot.Exists)
                return null;

            return AppRoot.Instance.GameState;
        }
    }
}
