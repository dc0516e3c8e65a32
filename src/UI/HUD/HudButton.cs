using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NORDERIA.UI.HUD
{
    /// <summary>
    /// Botón clicable del HUD (pausa, cuaderno, inventario).
    ///
    /// 2 sprites independientes (no toggle): uno en estado normal, otro en hover.
    /// Si el HUD pide marcarlo como "en uso" (ej: al abrir su panel asociado),
    /// muestra un 3er sprite (inUse) en vez de hover/normal mientras dura.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public sealed class HudButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [Header("Sprites")]
        [Tooltip("Sprite en estado normal (sin hover, sin inUse).")]
        [SerializeField] private Sprite spriteNormal;
        [Tooltip("Sprite en estado hover/glow (sin inUse).")]
        [SerializeField] private Sprite spriteHover;
        [Tooltip("Sprite mientras el panel asociado está abierto. Si está vacío, usa spriteHover.")]
        [SerializeField] private Sprite spriteInUse;

        [Header("Configuración")]
        [Tooltip("Si false, no responde a clicks ni a hover.")]
        [SerializeField] private bool isClickable = true;

        public event Action OnClick;

        private Image _image;
        private bool _isHovered;
        private bool _inUse;

        private void Awake()
        {
            _image = GetComponent<Image>();
            UpdateSprite();
        }

        /// <summary>
        /// Marca el botón como "en uso" (ej: panel asociado abierto).
        /// Mientras esté en uso, el sprite base se sustituye por spriteInUse.
        /// </summary>
        public void SetInUse(bool inUse)
        {
            if (_inUse == inUse)
            {
                return;
            }

            _inUse = inUse;
            UpdateSprite();
        }

        /// <summary>
        /// Activa o desactiva la respuesta a clicks sin cambiar el sprite.
        /// </summary>
        public void SetClickable(bool clickable)
        {
            isClickable = clickable;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!isClickable)
            {
                return;
            }

            _isHovered = true;
            UpdateSprite();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Un hover que empezó antes de SetClickable(false) se cierra igualmente al salir.
            if (!isClickable && !_isHovered)
            {
                return;
            }

            _isHovered = false;
            UpdateSprite();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isClickable)
            {
                return;
            }

            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            OnClick?.Invoke();
        }

        private void UpdateSprite()
        {
            if (_image == null)
            {
                return;
            }

            if (_inUse)
            {
                _image.sprite = spriteInUse != null ? spriteInUse : spriteHover;
                return;
            }

            _image.sprite = _isHovered && spriteHover != null ? spriteHover : spriteNormal;
        }

    }
}
