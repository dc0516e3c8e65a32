/*
 * Replaces the starting scene with the main menu as soon as it starts; the scene name comes from
 * the inspector, and a blank name only logs an error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NORDERIA.Bootstrap
{
    // WhatsTheProblem — Bootstrap scene starter
    // Carga el MainMenu al arrancar.
    public sealed class BootstrapSceneStarter : MonoBehaviour
    {
        [SerializeField] private string mainMenuSceneName = "MainMenu";

        private void Start()
        {
            if (string.IsNullOrWhiteSpace(mainMenuSceneName))
            {
                Debug.LogError("[BootstrapSceneStarter] mainMenuSceneName está vacío.");
                return;
            }

            SceneManager.LoadScene(mainMenuSceneName, LoadSceneMode.Single);
        }
    }
}
