/*
 * Computes the horizontal range the camera's centre may take so the orthographic view stays over a
 * background sprite. Recalculate derives it from the camera's half width and the sprite's world
 * bounds, widened or narrowed by the padding. It then publishes MinX, MaxX, CenterX and IsValid
 * for the follower. The values are only meaningful after a successful Recalculate, so it is called
 * again whenever the camera or background may have changed.
 */
using UnityEngine;

namespace NORDERIA.Cameras
{
    [DisallowMultipleComponent]
    public sealed class CameraBounds2D : MonoBehaviour
    {
        [Header("Referencias")]
        [SerializeField] private Camera camara;
        [SerializeField] private SpriteRenderer backgroundRenderer;

        [Header("Ajuste fino")]
        [Tooltip("Positivo: la cámara puede salirse un poco del fondo. Negativo: se queda más adentro.")]
        [SerializeField] private Vector2 cameraPadding = Vector2.zero;

        public bool IsValid { get; private set; }
        public float MinX { get; private set; }
        public float MaxX { get; private set; }
        public float CenterX { get; private set; }
        public bool FondoMasEstrechoQueCamara { get; private set; }

        /// <summary>
        /// Limits the missing-reference warning to one per broken stretch; a successful
        /// recalculation allows it to appear again.
        /// </summary>
        private bool _warningShown;

        private void Awake()
        {
            if (camara == null)
            {
                camara = GetComponent<Camera>();
            }
        }

        public bool Recalculate()
        {
            if (camara == null || backgroundRenderer == null || backgroundRenderer.sprite == null)
            {
                if (!_warningShown)
                {
                    Debug.LogWarning("[CameraBounds2D] Falta referencia a cámara, fondo o sprite. Cámara no se moverá.");
                    _warningShown = true;
                }
                IsValid = false;
                return false;
            }

            _warningShown = false;

            // Half the visible width in world units: orthographic size is half the view height,
            // multiplied by the aspect ratio.
            var halfVisible = camara.orthographicSize * camara.aspect;
            var b = backgroundRenderer.bounds;

            // Aplicamos padding: lo que ponemos extra se mueve hacia afuera del bounds
            var bgLeft = b.min.x - cameraPadding.x;
            var bgRight = b.max.x + cameraPadding.x;

            CenterX = b.center.x;

            // Example: a background from -10 to 10 with size 5 and aspect 1.6 gives a half width
            // of 8, so the centre may range from -2 to 2.
            var leftLimit = bgLeft + halfVisible;
            var rightLimit = bgRight - halfVisible;

            // A background narrower than the view leaves no valid range, so the camera is pinned
            // to the background centre instead.
            if (leftLimit > rightLimit)
            {
                FondoMasEstrechoQueCamara = true;
                MinX = CenterX;
                MaxX = CenterX;
            }
            else
            {
                FondoMasEstrechoQueCamara = false;
                MinX = leftLimit;
                MaxX = rightLimit;
            }

            IsValid = true;
            return true;
        }
    }
}
