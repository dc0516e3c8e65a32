using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.GameState;

namespace NORDERIA.UI.HUD
{
    /// <summary>
    /// Reloj del HUD.
    ///
    /// El clock solo tiene 3 estados (Normal = Watch_ok, Warning = parpadeo, Expired = Watch_timeout).
    /// Hide no aplica porque al final del nivel solo cambia su sprite a Watch_timeout,
    /// sigue siendo visible (como el resto de iconos del HUD).
    ///
    /// El parpadeo va dentro de este componente (no del GameClock): el clock solo
    /// avisa con OnTimeStateChanged → (UpdateClock) → SetTimeState(Warning) → BlinkRoutine.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public sealed class HudClockIcon : MonoBehaviour
    {
        [Header("Sprites")]
        [Tooltip("Sprite en TimeState.Normal (Watch_ok).")]
        [SerializeField] private Sprite spriteOk;
        [Tooltip("Sprite en TimeState.Expired (Watch_timeout).")]
        [SerializeField] private Sprite spriteTimeout;

        [Header("Parpadeo (TimeState.Warning)")]
        [Tooltip("Intervalo de parpadeo en segundos (uniforme).")]
        [SerializeField] private float blinkInterval = 0.5f;

        private Image _image;
        private Coroutine _blinkRoutine;
        private TimeState _currentState;

        private void Awake()
        {
            _image = GetComponent<Image>();
        }

        private void OnEnable()
        {
            // OnDisable detuvo el parpadeo; se reanuda si el estado sigue en Warning.
            if (_currentState == TimeState.Warning)
            {
                StartBlink();
            }
        }

        private void OnDisable()
        {
            StopBlink();
        }


        /// <summary>
        /// Aplica el estado de tiempo al sprite del clock:
        /// - Normal → sprite fijo Ok.
        /// - Warning → parpadeo Ok/Timeout.
        /// - Expired → sprite fijo Timeout (queda asi al final del nivel).
        /// </summary>
        public void SetTimeState(TimeState state)
        {
            if (_image == null)
            {
                return;
            }

            if (_currentState == state)
            {
                return;
            }

            _currentState = state;
            StopBlink();

            switch (state)
            {
                case TimeState.Normal:
                    SetSprite(spriteOk);
                    break;
                case TimeState.Warning:
                    StartBlink();
                    break;
                case TimeState.Expired:
                    SetSprite(spriteTimeout);
                    break;
            }
        }

        private void StartBlink()
        {
            if (_blinkRoutine != null)
            {
                return;
            }

            _blinkRoutine = StartCoroutine(BlinkRoutine());
        }

        private void StopBlink()
        {
            if (_blinkRoutine != null)
            {
                StopCoroutine(_blinkRoutine);
                _blinkRoutine = null;
            }
        }

        private IEnumerator BlinkRoutine()
        {
            bool showOk = true;
            while (true)
            {
                SetSprite(showOk ? spriteOk : spriteTimeout);
                showOk = !showOk;
                yield return new WaitForSeconds(blinkInterval);
            }
        }

        private void SetSprite(Sprite sprite)
        {
            if (_image != null && sprite != null)
            {
                _image.sprite = sprite;
            }
        }
    }
}
