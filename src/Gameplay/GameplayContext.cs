/*
 * Keeps the current gameplay context and allows only a fixed set of moves between contexts, with
 * World as the hub. TrySetContext returns false without logging when asked for the current
 * context. It logs a warning and returns false for a disallowed move. Otherwise it updates Current
 * and then raises OnContextChanged with the previous and new values.
 */
using UnityEngine;
using NORDERIA.Bootstrap;
using NORDERIA.UI.Cursor;
using NORDERIA.Interactions;
using System;

namespace NORDERIA.Gameplay
{
    public enum GameplayContext { World, Bloc, Pause }

    public sealed class GameplayContextController : MonoBehaviour
    {
        public GameplayContext Current { get; private set; } = GameplayContext.World;
        public event Action<GameplayContext, GameplayContext> OnContextChanged;

        public bool IsWorld => Current == GameplayContext.World;
        public bool IsBloc => Current == GameplayContext.Bloc;
        public bool IsPause => Current == GameplayContext.Pause;

        public bool TrySetContext(GameplayContext context)
        {
            if (context == Current)
                return false;

            if (!IsValidTransition(Current, context))
            {
                Debug.LogWarning($"[GameplayContext] Transición no válida: {Current} → {context}.");
                return false;
            }

            // Current is set before the event, so handlers that read it already see the new
            // context.
            var previous = Current;
            Current = context;
            OnContextChanged?.Invoke(previous, context);
            return true;
        }

        private static bool IsValidTransition(GameplayContext from, GameplayContext to)
        {
            // World → Bloc | Pause ; Bloc → World ; Pause → World
            return from switch
            {
                GameplayContext.World => to is GameplayContext.Bloc or GameplayContext.Pause,
                GameplayContext.Bloc => to == GameplayContext.World,
                GameplayContext.Pause => to == GameplayContext.World,
                _ => false
            };
        }
    }
}
