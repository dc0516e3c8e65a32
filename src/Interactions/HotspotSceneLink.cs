using UnityEngine;
using UnityEngine.SceneManagement;
using NORDERIA.Bootstrap;
using NORDERIA.UI;
namespace NORDERIA.Interactions
{
    /// <summary>
    /// Componente para navegación entre escenas vía acción de hotspot.
    /// 
    /// Uso:
    /// 1. Añadir este componente a un hotspot
    /// 2. Rellenar targetSceneName con el nombre de la escena destino
    /// 3. Conectar Execute() al evento UnityEvent del hotspot
    /// </summary>
    public sealed class HotspotSceneLink : MonoBehaviour
    {
        [Tooltip("Nombre de la escena destino (ej: 'HomeHall').")]
        [SerializeField] private string targetSceneName = "";

        [Tooltip("Si está vacío, se usa el nombre de la escena actual como origen. " +
                 "Rellénalo solo si quieres distinguir dos hotspots de la misma escena.")]
        [SerializeField] private string originOverride = "";

        /// <summary>
        /// Ejecuta la transición de escena.
        /// </summary>
        public void Execute()
        {
            if (string.IsNullOrEmpty(targetSceneName))
            {
                return;
            }

            if (!AppRoot.Exists)
            {
                return;
            }

            // Usar el origen sobreescrito o la escena actual
            string origin = string.IsNullOrEmpty(originOverride)
                ? SceneManager.GetActiveScene().name
                : originOverride;

            AppRoot.Instance.SceneTransition.SetNextSpawn(origin);
            SceneManager.LoadScene(targetSceneName, LoadSceneMode.Single);
        }
    }
}
