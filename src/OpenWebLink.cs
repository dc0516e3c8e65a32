using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OpenWebLink : MonoBehaviour
{
    // Variable visible en el Inspector
    [Tooltip("Escribe aquí la URL completa incluyendo https://")]
    [SerializeField] private string targetURL = "https://www.portfolio.example";

    void Awake()
    {
        // Asigna la función al clic del botón por código (seguro)
        GetComponent<Button>().onClick.AddListener(OnClickButton);
    }

    void OnClickButton()
    {
        // Si la URL no está vacía, abrimos el navegador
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
