/*
 * Handles left clicks on a background target by closing whatever the current gameplay context has
 * open. In Bloc it closes the first BlocController found, and in Pause it asks MenuFlow to close
 * the others menu. Other contexts and buttons are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NORDERIA.Bootstrap;
using NORDERIA.Gameplay;
using NORDERIA.UI.Bloc;

namespace NORDERIA.UI
{
    // Click fuera de los popups para cerrar: cierra el Bloc en contexto Bloc y los menús en contexto Pause.
    public sealed class ClickCatcher : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!AppRoot.Exists) return;

            GameplayContextController contextController = AppRoot.Instance.GameplayContext;
            if (contextController == null) return;

            if (contextController.IsBloc)
            {
                // Inactive objects are included, so a Bloc whose object is disabled is still found
                // and closed.
                BlocController bloc = FindFirstObjectByType<BlocController>(FindObjectsInactive.Include);
                if (bloc != null) bloc.Close();
                return;
            }

            if (contextController.IsPause)
            {
                if (AppRoot.Instance.MenuFlow != null)
                    AppRoot.Instance.MenuFlow.CloseOthers();
                return;
            }
        }
    }
}
