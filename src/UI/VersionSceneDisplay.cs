/*
 * At Start, writes the active scene's name and the application version into the attached text as
 * "scene | vversion".
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NORDERIA.UI
{
    [RequireComponent(typeof(TMP_Text))]
    public sealed class VersionSceneDisplay : MonoBehaviour
    {
        private TMP_Text _text;

        private void Awake()
        {
            // RequireComponent ensures the text component exists for Start to write into.
            _text = GetComponent<TMP_Text>();
        }

        private void Start()
        {
            string version = Application.version;
            string sceneName = SceneManager.GetActiveScene().name;
            _text.text = $"{sceneName} | v{version}";
        }
    }
}
