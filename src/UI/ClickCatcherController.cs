using System.Collections;
using UnityEngine;
using NORDERIA.Bootstrap;
using NORDERIA.Gameplay;

namespace NORDERIA.UI
{
    // Observa GameplayContextController (C#) y activa el Canvas del objeto ClickCatcher solo en Bloc y Pause. No hay
    // que activarlo en cada escena: en cualquier contexto que no sea Bloc ni Pause, queda apagado.
    public sealed class ClickCatcherController : MonoBehaviour
    {
        [SerializeField] private GameObject clickCatcherCanvas;

        private GameplayContextController _contextController;
        private Coroutine _deactivateRoutine;

        private void OnEnable()
        {
            if (!AppRoot.Exists) return;
            _contextController = AppRoot.Instance.GameplayContext;
            if (_contextController == null) return;

            _contextController.OnContextChanged += OnContextChanged;
            UpdateCatcher(_contextController.Current);
        }

        private void OnDisable()
        {
            if (_contextController != null)
                _contextController.OnContextChanged -= OnContextChanged;

            // La corrutina pendiente no sobrevive a la desactivación; OnEnable vuelve a programarla.
            if (_deactivateRoutine != null)
            {
                StopCoroutine(_deactivateRoutine);
                _deactivateRoutine = null;
            }
        }

        private void OnContextChanged(GameplayContext previous, GameplayContext current)
        {
            UpdateCatcher(current);
        }

        private void UpdateCatcher(GameplayContext current)
        {
            if (clickCatcherCanvas == null) return;

            if (current == GameplayContext.Bloc || current == GameplayContext.Pause)
            {
                if (_deactivateRoutine != null)
                {
                    StopCoroutine(_deactivateRoutine);
                    _deactivateRoutine = null;
                }

                if (!clickCatcherCanvas.activeSelf)
                    clickCatcherCanvas.SetActive(true);
            }
            else if (clickCatcherCanvas.activeSelf && _deactivateRoutine == null)
            {
                // Se apaga en un frame posterior al cambio de contexto para asegurar que la UI del contexto ya este cerrada.
                _deactivateRoutine = StartCoroutine(DeactivateNextFrame());
            }
        }

        private IEnumerator DeactivateNextFrame()
        {
            yield return null;
            clickCatcherCanvas.SetActive(false);
            _deactivateRoutine = null;
        }
    }
}
