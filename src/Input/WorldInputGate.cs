/*
 * Lets a caller block world input by closing a gate that stays closed until this component's next
 * LateUpdate, which reopens it every frame.
 */
using UnityEngine;

namespace NORDERIA.Input
{
    public sealed class WorldInputGate : MonoBehaviour
    {
        private bool _consumeNextInput;

        public bool CanProcessWorldInput => !_consumeNextInput;

        public void ConsumeNextInput()
        {
            _consumeNextInput = true;
        }

        public void ClearConsumption()
        {
            _consumeNextInput = false;
        }

        private void LateUpdate()
        {
            _consumeNextInput = false;
        }
    }
}
