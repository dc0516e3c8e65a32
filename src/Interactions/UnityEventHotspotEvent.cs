using UnityEngine;
using UnityEngine.Events;

namespace NORDERIA.Interactions
{
    /// <summary>
    /// Evento de interaccion que ejecuta un UnityEvent.
    /// </summary>
    public sealed class UnityEventHotspotEvent : MonoBehaviour, IHotspotEvent
    {
        [Tooltip("Evento que se dispara al ejecutar este evento.")]
        [SerializeField] private UnityEvent onExecute;

        public void Execute(HotspotEventContext context)
        {
            onExecute?.Invoke();
        }
    }
}
