using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace NORDERIA.UI.HUD
{
    /// <summary>
    /// Icono de estado del Chaval en el HUD (alta/balance/baja) con su propio
    /// sistema de parpadeo cuando participa en HurryUp.
    ///
    /// El sprite inactivo mantiene opacidad 50 en el propio PNG — el código solo
    /// cambia entre sprite activo e inactivo, no toca Alpha.
    ///
    /// El parpadeo lo arranca/detiene HUDController llamando a SetBlinking(bool)
    /// cuando el mood incluye HurryUp.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public sealed class HudMoodIcon : MonoBehaviour
    {
        [Header("Sprites")]
        [Tooltip("Sprite cuando este mood está activo (opacidad 100).")]
        [SerializeField] private Sprite spriteActive;
        [Tooltip("Sprite cuando este mood está inactivo (opacidad 50).")]
        [SerializeField] private Sprite spriteInactive;

        [Header("Parpadeo (HurryUp)")]
        [Tooltip("Intervalo de parpadeo en segundos cuando SetBlinking(true).")]
        [SerializeField] private float blinkInterval = 0.5f;

        private Image _image;
        private Coroutine _blinkRoutine;
        private bool _isActive;
        private bool _isBlinking;

        private void Awake()
        {
            _image = GetComponent<Image>();
        }

        private void OnDisable()
        {
            StopBlink();
        }


        public void SetState(bool active)
        {
            _isActive = active;

            if (_isBlinking && active)
            {
                // parpadea mientras está activo: no tocar el sprite base (el parpadeo lo sobreescribe)
                StartBlink();
                return;
            }

            StopBlink();
            SetSprite(active ? spriteActive : spriteInactive);
        }

        public void SetBlinking(bool blinking)
        {
            _isBlinking = blinking;

            if (blinking && _isActive)
            {
                StartBlink();
            }
            else
            {
                StopBlink();
            }

            if (!blinking)
            {
                SetSprite(_isActive ? spriteActive : spriteInactive);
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
            bool showActive = true;
            while (true)
            {
                SetSprite(showActive ? spriteActive : spriteInactive);
                showActive = !showActive;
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

        // Los sprites no se escalan por código — quedan al tamaño nativo del PNG.
    }
}
