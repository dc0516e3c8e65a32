/*
 * Drives a character's sprite by hand: one idle sprite while still, a looping walk cycle while
 * moving, and horizontal flipping for facing. Callers switch modes with SetIdle and SetWalking,
 * and Update advances frames only in walking mode. SetFacing can also be called on its own to turn
 * the character without changing mode, as the spawner and click controller do.
 */
using UnityEngine;

namespace NORDERIA.Characters
{
    public sealed class CharacterSpriteAnimator : MonoBehaviour
    {
        [Header("Referencias")]
        [SerializeField] private SpriteRenderer spriteRenderer;

        [Header("Dirección del arte")]
        [SerializeField] private bool spriteFacesRightByDefault = true;

        [Header("Idle")]
        [SerializeField] private Sprite idleSprite;

        [Header("Walkcycle")]
        [SerializeField] private Sprite[] walkSprites;
        /// <summary>
        /// Update treats values below 1 as 1, so a zero or negative rate gives one frame per second
        /// instead of dividing by zero.
        /// </summary>
        [SerializeField] private float walkFramesPerSecond = 12f;

        private bool _isWalking;
        private int _currentFrame;
        private float _timer;

        private void Awake()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }

            // Starting in idle resets the frame counter and timer and shows the idle sprite from
            // the first rendered frame.
            SetIdle();
        }

        private void Update()
        {
            if (!_isWalking)
            {
                return;
            }

            if (walkSprites == null || walkSprites.Length == 0)
            {
                return;
            }

            // Example: at 12 fps the interval is about 0.083 seconds per frame.
            var interval = 1f / Mathf.Max(1f, walkFramesPerSecond);
            _timer += Time.deltaTime;

            // A loop rather than a single check lets a long frame catch up: with a 0.083 s
            // interval and a 0.2 s frame, two frames advance and about 0.033 s carries into the
            // next Update.
            while (_timer >= interval)
            {
                _timer -= interval;
                // Modulo wraps back to frame 0 after the last walk sprite, so the cycle repeats
                // for as long as walking lasts.
                _currentFrame = (_currentFrame + 1) % walkSprites.Length;
                spriteRenderer.sprite = walkSprites[_currentFrame];
            }
        }

        public void SetIdle()
        {
            _isWalking = false;
            _currentFrame = 0;
            _timer = 0f;

            if (idleSprite != null && spriteRenderer != null)
            {
                spriteRenderer.sprite = idleSprite;
            }
        }

        public void SetWalking(bool facingRight)
        {
            // Only the switch from idle into walking resets the frame and timer, so calling this
            // every frame while moving does not restart the cycle.
            if (!_isWalking)
            {
                _isWalking = true;
                _currentFrame = 0;
                _timer = 0f;

                if (walkSprites != null && walkSprites.Length > 0)
                {
                    spriteRenderer.sprite = walkSprites[0];
                }
            }

            // Siempre actualizar el facing, incluso si ya estaba caminando.
            SetFacing(facingRight);
        }

        public void SetFacing(bool facingRight)
        {
            if (spriteRenderer == null)
            {
                return;
            }

            // Si el sprite base mira a la derecha, usar flipX=true cuando mira a la izquierda.
            // Si el sprite base mira a la izquierda, invertir: flipX se activa cuando mira a la derecha.
            var shouldFlip = spriteFacesRightByDefault ? !facingRight : facingRight;
            spriteRenderer.flipX = shouldFlip;
        }
    }
}
