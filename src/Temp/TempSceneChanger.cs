/*
 * Loads the scene named in targetScene when the attached button is clicked, replacing all loaded
 * scenes. An empty name makes the click do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NORDERIA.Temp
{
    [RequireComponent(typeof(Button))]
    public sealed class TempSceneChanger : MonoBehaviour
    {
        [SerializeField] private string targetScene = "";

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
            // An unset scene name is ignored instead of passed to the loader.
            if (string.IsNullOrEmpty(targetScene)) return;
            SceneManager.LoadScene(targetScene, LoadSceneMode.Single);
        }
    }
}
