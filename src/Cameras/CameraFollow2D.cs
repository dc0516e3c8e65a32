/*
 * Moves the camera horizontally after the hero. It runs in LateUpdate so it reads the hero's
 * position after that frame's movement. Each frame it asks CameraBounds2D to recalculate, clamps
 * the hero's x into the allowed range and applies one of three modes: rigid, move only past a
 * threshold, or damped. Only x is changed; y and z keep whatever the camera already has.
 */
using UnityEngine;

namespace NORDERIA.Cameras
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CameraBounds2D))]
    public sealed class CameraFollow2D : MonoBehaviour
    {
        [Header("Referencias")]
        [SerializeField] private Transform target;
        [SerializeField] private CameraBounds2D boundsSource;

        [Header("Modo de seguimiento")]
        [SerializeField] private CameraFollowMode mode;

        [Tooltip("Solo EdgeThreshold. Distancia mínima (unidades de mundo) que debe alejarse Chaval del centro de la cámara para que ésta se mueva.")]
        [SerializeField] private float edgeThreshold = 2.0f;

        [Tooltip("Solo Smooth. Tiempo aproximado (segundos) que tarda la cámara en alcanzar el objetivo.")]
        [SerializeField] private float smoothTime = 0.15f;

        /// <summary>
        /// SmoothDamp's running velocity, carried between frames and only used in Smooth mode.
        /// </summary>
        private float _smoothVelocity;
        private bool _warningShown;

        private void Awake()
        {
            if (boundsSource == null)
            {
                boundsSource = GetComponent<CameraBounds2D>();
            }
        }

        private void LateUpdate()
        {
            if (target == null || boundsSource == null)
            {
                if (!_warningShown)
                {
                    Debug.LogWarning("[CameraFollow2D] Falta target o boundsSource. Cámara no se moverá.");
                    _warningShown = true;
                }
                return;
            }

            // Recalculating every frame follows changes in aspect, size or background; when it
            // fails the camera is left where it is.
            if (!boundsSource.Recalculate())
            {
                return;
            }

            _warningShown = false;

            var currentPos = transform.position;
            var targetClampedX = Mathf.Clamp(target.position.x, boundsSource.MinX, boundsSource.MaxX);

            switch (mode)
            {
                case CameraFollowMode.Rigid:
                    currentPos.x = targetClampedX;
                    break;

                case CameraFollowMode.EdgeThreshold:
                    // Example: threshold 2 with the camera at 0: a hero at 2.5 snaps the camera to
                    // 2.5 in one frame, while a hero at 1.9 moves nothing.
                    if (Mathf.Abs(targetClampedX - currentPos.x) > edgeThreshold)
                    {
                        currentPos.x = targetClampedX;
                    }
                    break;

                case CameraFollowMode.Smooth:
                    var smoothed = Mathf.SmoothDamp(currentPos.x, targetClampedX, ref _smoothVelocity, smoothTime);
                    // The damped value is clamped again so the camera never ends a frame outside
                    // the allowed range.
                    currentPos.x = Mathf.Clamp(smoothed, boundsSource.MinX, boundsSource.MaxX);
                    break;
            }

            transform.position = currentPos;
        }
    }
}
