/*
 * Asks MenuFlow to open the others menu when the attached button is clicked, only if the app root
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.Bootstrap;

namespace NORDERIA.UI
{
    [RequireComponent(typeof(Button))]
    public sealed class OptionsHudButton : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        private void OnClick()
        {
            if (AppRoot.Exists)
                AppRoot.Instance.MenuFlow.OpenOthers();
        }
    }
}
