/*
 * Shows a text message in a CanvasGroup and hides it after a delay. Show sets alpha to 1,
 * activates the object and starts a hide coroutine. Calling Show again stops the pending hide, so
 * the timer restarts from the latest message. HideImmediate cancels the pending hide and hides the
 * toast at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace NORDERIA.UI
{
    /// <summary>
    /// Prefab-mode UI component for a message popup/toast.
    ///
    /// It is NOT auto-wired as a Menu. HUDController (or any other layer) controls
    /// when it is shown through a direct reference.
    /// </summary>
    public sealed class ToastView : MonoBehaviour
    {
        [SerializeField] private CanvasGroup group;
        [SerializeField] private TMP_Text text;
        [SerializeField] private float defaultDuration = 2f;

        private Coroutine _hideRoutine;

        /// <summary>
        /// A duration of zero or less uses defaultDuration, so Show(message) with the default -1
        /// stays for 2 seconds unless the field is changed.
        /// </summary>
        public void Show(string message, float duration = -1f)
        {
            if (duration <= 0f)
            {
                duration = defaultDuration;
            }

            if (text != null)
            {
                text.text = message;
            }

            if (group != null)
            {
                group.alpha = 1f;
            }

            // The object must be active before StartCoroutine, because Unity does not start
            // coroutines on inactive GameObjects.
            gameObject.SetActive(true);

            if (_hideRoutine != null)
            {
                StopCoroutine(_hideRoutine);
            }

            _hideRoutine = StartCoroutine(HideAfter(duration));
        }

        public void HideImmediate()
        {
            if (_hideRoutine != null)
            {
                StopCoroutine(_hideRoutine);
                _hideRoutine = null;
            }

            if (group != null)
            {
                group.alpha = 0f;
            }

            gameObject.SetActive(false);
        }

        private IEnumerator HideAfter(float duration)
        {
            // Real time is used so the toast still disappears when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(duration);

            if (group != null)
            {
                group.alpha = 0f;
            }

            gameObject.SetActive(false);
            _hideRoutine = null;
        }
    }
}
