/*
 * Shows a text message in the thought bubble over the hero for callers that only have a string,
 * with a fixed duration taken from the inspector.
 */
using UnityEngine;
using NORDERIA.Characters;

namespace NORDERIA.Interactions
{
    public sealed class MindBubbleBridge : MonoBehaviour
    {
        [SerializeField] private MindBubble mindBubble;

        [Tooltip("Si está vacío, usa el HeadAnchor de Chaval (si existe) o el transform de este GameObject.")]
        [SerializeField] private Transform anchorOverride;

        [Tooltip("Duración del mensaje en segundos.")]
        [SerializeField] private float duration = 5f;

        private ClickToMoveController _chaval;

        private void Awake()
        {
            if (mindBubble == null)
            {
                // Scene searches happen once at wake; the hero lookup is repeated in Show in case
                // the hero appeared later.
                mindBubble = FindFirstObjectByType<MindBubble>();
            }

            _chaval = FindFirstObjectByType<ClickToMoveController>();
        }

        public void Show(string message)
        {
            if (mindBubble == null)
            {
                Debug.LogWarning("[MindBubbleBridge] MindBubble no asignado ni encontrado.", this);
                return;
            }

            if (_chaval == null)
            {
                _chaval = FindFirstObjectByType<ClickToMoveController>();
            }

            var anchor = anchorOverride;

            if (anchor == null)
            {
                // Anchor order: the override first, then the hero's head anchor, then this
                // object's own transform.
                anchor = _chaval != null ? _chaval.HeadAnchor : transform;
            }

            mindBubble.Show(message, duration, anchor);
        }
    }
}
