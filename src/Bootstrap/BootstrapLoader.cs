/*
 * Makes sure an AppRoot exists after the first scene loads, creating one on a new GameObject when
 * the scene did not provide it.
 */
using UnityEngine;

namespace NORDERIA.Bootstrap
{
    // WhatsTheProblem — Bootstrap loader
    // Crea AppRoot programáticamente si no existe.
    // Se ejecuta en AfterSceneLoad, antes de que cualquier Start corra.
    public static class BootstrapLoader
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void Initialize()
        {
            if (AppRoot.Exists)
            {
                return;
            }

            // Fallback: si AppRoot no está en la escena, lo creamos como GameObject.
            var go = new GameObject("AppRoot");
            // AddComponent runs AppRoot's Awake immediately on this active object, so the services
            // exist as soon as this returns.
            go.AddComponent<AppRoot>();
            Object.DontDestroyOnLoad(go);
        }
    }
}
