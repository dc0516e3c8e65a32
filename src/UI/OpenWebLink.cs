/*
 * When the attached Button is clicked, opens targetURL with Application.OpenURL, or logs a warning
 * if the field is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDERIA.UI
{
    [RequireComponent(typeof(Button))]
    public class OpenWebLink : MonoBehaviour
    {
        [Tooltip("Escribe aquí la URL completa incluyendo https://")]
        [SerializeField] private string targetURL = "https://www.studio-site.example";


        /// <summary>
        /// The listener is added once in Awake and never removed.
        /// </summary>
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClickButton);
        }

        void OnClickButton()
        {
            if (!string.IsNullOrEmpty(targetURL))
            {
                Debug.Log("Abriendo URL: " + targetURL);
                Application.OpenURL(targetURL);
            }
            else
            {
                Debug.LogWarning("La URL está vacía.");
            }
        }
    }
}
