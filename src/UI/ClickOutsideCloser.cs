using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace NORDERIA.UI
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class ClickOutsideCloser : MonoBehaviour
    {
        [Tooltip("Raíz del panel (el que se desactiva al cerrar). Si está vacío, usa el propio GameObject.")]
        [SerializeField] private RectTransform panelRoot;
        [Tooltip("Contenido interactivo del panel (la ventana). Los clicks sobre sus hijos NO cierran el panel.")]
        [SerializeField] private RectTransform contentRoot;
        [Tooltip("Si está vacío, se desactiva el panelRoot al hacer click fuera.")]
        [SerializeField] private UnityEvent onClose;

        private void Awake()
        {
            if (panelRoot == null) panelRoot = GetComponent<RectTransform>();
        }

        private void Update()
        {
            // Si el panel está apagado no hay nada que evaluar (se comprueba SOLO el bool del
            // objeto, no activeInHierarchy en ancestros).
            if (panelRoot == null || !panelRoot.gameObject.activeSelf) return;

            if (contentRoot == null) return;

            var mouse = Mouse.current;
            if (mouse == null) return;
            if (!mouse.leftButton.wasPressedThisFrame) return;

            Vector2 pointerPos = mouse.position.ReadValue();
            var ped = new PointerEventData(EventSystem.current) { position = pointerPos };
            var results = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, results);

            bool overContent = false;
            bool overSelectableElsewhere = false;
            foreach (var r in results)
            {
                if (r.gameObject.transform.IsChildOf(contentRoot))
                {
                    overContent = true;
                    break;
                }
                
                // Detecta clicks sobre otros elementos navegables (Botones, InputFields, Toggles)
                // para que no interrumpan su función.
                if (r.gameObject.GetComponentInParent<Selectable>() != null)
                {
                    overSelectableElsewhere = true;
                }
            }
            
            // Si clickeó el contenido del panel, dejar que el panel lo maneje
            if (overContent) return;
            
            // Si clickeó un elemento navegable OTRO, no cerrar (dejar que ese elemento lo procese)
            if (overSelectableElsewhere) return;

            onClose?.Invoke();
            panelRoot.gameObject.SetActive(false);
        }
    }
}
