/*
 * Holds the inspector setup for one clickable 2D hotspot and answers the interaction system's
 * per-cursor questions about it: what hover text to show, whether an interaction exists, whether
 * to move to the interaction point first, which delays and message durations apply, and which
 * event to run. Action is always available and always has its description, while Perceive and Talk
 * exist only when their event behaviour is assigned. Event fields are MonoBehaviours cast to
 * IHotspotEvent on each lookup, and ExecuteInteraction runs the one it finds with a fresh
 * HotspotEventContext. For Action only, the Obsolete scene link and UnityEvent run when no
 * IHotspotEvent resolves. Awake fills the collider and interaction point when they are left empty,
 * so these should be queried after Awake has run.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORDERIA.Interactions
{
    public sealed class HotspotController : MonoBehaviour
    {
        // --- Texts ---
        [Header("Texts")]
        [Tooltip("Texto del HoverLabel para cursor Action. Es el nombre del hotspot (p. ej. 'Puerta').")]
        [TextArea(1, 3)]
        [SerializeField] private string descriptionText = "";

        /// <summary>
        /// Only its emptiness is checked here, through HasThought, so whitespace-only text still
        /// counts as a thought.
        /// </summary>
        [Tooltip("Texto que piensa Chaval (MindBubble). Solo se muestra con cursor Action.")]
        [TextArea(2, 5)]
        [SerializeField] private string thoughtText = "";

        /// <summary>
        /// Zero or negative values are replaced by 1 second in ThoughtDuration, so a 0 here cannot
        /// make the thought vanish instantly.
        /// </summary>
        [Tooltip("Duración del pensamiento en segundos. Default 1.")]
        [SerializeField] private float thoughtDuration = 1f;

        /// <summary>
        /// ShouldMoveToInteractionPoint ORs this with moveToInteractionPointBeforeAction, so with
        /// this default of true Action moves first even while the Action flag is off.
        /// </summary>
        [Tooltip("Si true, Chaval se desplaza al InteractionPoint antes de la descripción (Action).")]
        [SerializeField] private bool moveToInteractionPointBeforeDescription = true;

        // --- Action ---
        [Header("Action")]
        [Tooltip("Plantilla del HoverLabel para Action. Se suma a descriptionText. Ejemplo: 'Usar '.")]
        [TextArea(1, 3)]
        [SerializeField] private string actionHoverText = "";

        [Tooltip("Mensaje del MindBubble para Action. Se muestra antes del evento. Solo si hay actionEventBehaviour y executeActionEvent está marcado.")]
        [TextArea(2, 5)]
        [SerializeField] private string actionMessage = "";

        [Tooltip("Duración del mensaje Action en segundos. Default 1.")]
        [SerializeField] private float actionMessageDuration = 1f;

        /// <summary>
        /// Typed as MonoBehaviour so the inspector can hold it. GetInteraction casts it to
        /// IHotspotEvent, and a component that does not implement the interface yields null there,
        /// while HasActionEvent and HasAnyNewEvent still count it as present.
        /// </summary>
        [Tooltip("Evento adicional tras la descripción. Debe implementar IHotspotEvent. Si está vacío, solo se ejecuta la descripción.")]
        [SerializeField] private MonoBehaviour actionEventBehaviour;

        /// <summary>
        /// Gates HasActionEvent and GetInteraction(Action). While false, ExecuteInteraction(Action)
        /// returns before any event runs, including the Obsolete ones.
        /// </summary>
        [Tooltip("Si true, se ejecuta actionEventBehaviour tras la descripción. Si false (default), solo se ejecuta la descripción.")]
        [SerializeField] private bool executeActionEvent;

        [Tooltip("Si true, Chaval se desplaza al InteractionPoint antes del evento Action (además de la descripción).")]
        [SerializeField] private bool moveToInteractionPointBeforeAction;

        // --- Perceive ---
        [Header("Perceive")]
        [Tooltip("Plantilla del HoverLabel para Perceive. Se suma a descriptionText. Ejemplo: 'Percibir '.")]
        [TextArea(1, 3)]
        [SerializeField] private string perceiveHoverText = "";

        [Tooltip("Mensaje del MindBubble para Perceive. Se muestra antes del evento. Si está vacío, no se muestra.")]
        [TextArea(2, 5)]
        [SerializeField] private string perceiveMessage = "";

        [Tooltip("Duración del mensaje Perceive en segundos. Default 1.")]
        [SerializeField] private float perceiveMessageDuration = 1f;

        /// <summary>
        /// Only null is tested by HasInteraction and GetHoverText, so any assigned component makes
        /// Perceive available, even one that does not implement IHotspotEvent.
        /// </summary>
        [Tooltip("Evento para cursor Perceive. Debe implementar IHotspotEvent. Si está vacío, Perceive no disponible.")]
        [SerializeField] private MonoBehaviour perceiveEventBehaviour;

        [Tooltip("Si true, Chaval se desplaza al InteractionPoint antes de Perceive.")]
        [SerializeField] private bool moveToInteractionPointBeforePerceive = true;

        // --- Talk ---
        [Header("Talk")]
        [Tooltip("Plantilla del HoverLabel para Talk. Se suma a descriptionText. Ejemplo: 'Hablar con '.")]
        [TextArea(1, 3)]
        [SerializeField] private string talkHoverText = "";

        [Tooltip("Mensaje del MindBubble para Talk. Se muestra antes del evento. Si está vacío, no se muestra.")]
        [TextArea(2, 5)]
        [SerializeField] private string talkMessage = "";

        [Tooltip("Duración del mensaje Talk en segundos. Default 1.")]
        [SerializeField] private float talkMessageDuration = 1f;

        /// <summary>
        /// Same rule as perceiveEventBehaviour: assigning any component makes Talk available and
        /// shows its hover text.
        /// </summary>
        [Tooltip("Evento para cursor Talk. Debe implementar IHotspotEvent. Si está vacío, Talk no disponible.")]
        [SerializeField] private MonoBehaviour talkEventBehaviour;

        [Tooltip("Si true, Chaval se desplaza al InteractionPoint antes de Talk.")]
        [SerializeField] private bool moveToInteractionPointBeforeTalk = true;

        // --- Compatibility (LEGACY - Migrar a IHotspotEvent) ---
        [Header("LEGACY — Migrar a IHotspotEvent")]
        [Tooltip("Link de escena. Solo se ejecuta si el componente está activo. Se eliminará.")]
        [System.Obsolete("Usar actionEventBehaviour / IHotspotEvent. Se eliminará.")]
        [SerializeField] private HotspotSceneLink sceneLink;

        /// <summary>
        /// Counts for HasLegacyEvent only when it has persistent listeners set in the inspector.
        /// GetPersistentEventCount ignores listeners added from code, although ExecuteLegacy still
        /// invokes them.
        /// </summary>
        [Tooltip("Evento adicional opcional. Se mantiene por compatibilidad. Se eliminará.")]
        [System.Obsolete("Usar actionEventBehaviour / IHotspotEvent. Se eliminará.")]
        [SerializeField] private UnityEvent onInteract;

        // --- Interaction Point ---
        [Tooltip("Punto de interacción. Si asignado, Chaval se mueve ahí antes de la descripción.")]
        [SerializeField] private Transform interactionPoint;

        // --- Delays ---
        [Tooltip("Delay antes de mostrar la descripción (Action). Se suma al delayBeforeEvent global.")]
        [SerializeField] private float descriptionDelay = 0f;

        [Tooltip("Delay antes de ejecutar el evento Action. Se suma al delayBeforeEvent global.")]
        [SerializeField] private float actionDelay = 0f;

        [Tooltip("Delay antes de ejecutar Perceive. Se suma al delayBeforeEvent global.")]
        [SerializeField] private float perceiveDelay = 0f;

        [Tooltip("Delay antes de ejecutar Talk. Se suma al delayBeforeEvent global.")]
        [SerializeField] private float talkDelay = 0f;

        // --- References ---
        [Header("References")]
        [Tooltip("Visual del hotspot (resaltado en hover).")]
        [SerializeField] private HotspotVisual visual;

        /// <summary>
        /// If left empty and this GameObject has no Collider2D, it stays null, and GetFacingTarget
        /// then falls back to the transform position.
        /// </summary>
        [Tooltip("Collider2D del hotspot. Si está vacío, se busca en este GameObject.")]
        [SerializeField] private Collider2D hotspotCollider;

        // --- Public properties ---
        public string DescriptionText => descriptionText;
        public string ThoughtText => thoughtText;
        /// <summary>
        /// Example: a stored 0 or -2 returns 1, and 0.5 returns 0.5.
        /// </summary>
        public float ThoughtDuration => thoughtDuration > 0f ? thoughtDuration : 1f;
        public Transform InteractionPoint => interactionPoint;
        public Collider2D Collider => hotspotCollider;

        public string ActionMessage => actionMessage;
        /// <summary>
        /// The same fallback to 1 second applies to all three message durations.
        /// </summary>
        public float ActionMessageDuration => actionMessageDuration > 0f ? actionMessageDuration : 1f;
        public string PerceiveMessage => perceiveMessage;
        public float PerceiveMessageDuration => perceiveMessageDuration > 0f ? perceiveMessageDuration : 1f;
        public string TalkMessage => talkMessage;
        public float TalkMessageDuration => talkMessageDuration > 0f ? talkMessageDuration : 1f;

        /// <summary>
        /// Always true, because Action always has a description step, even when descriptionText is
        /// empty.
        /// </summary>
        public bool HasDescription => true;
        /// <summary>
        /// Both the flag and an assigned behaviour are required. It does not check the interface,
        /// so GetInteraction can still return null when this is true.
        /// </summary>
        public bool HasActionEvent => executeActionEvent && actionEventBehaviour != null;
        public bool HasThought => !string.IsNullOrEmpty(thoughtText);
        public bool HasInteractionPoint => interactionPoint != null;

        /// <summary>
        /// Ignores executeActionEvent, so an assigned but disabled Action event still makes this
        /// true.
        /// </summary>
        public bool HasAnyNewEvent => actionEventBehaviour != null || perceiveEventBehaviour != null || talkEventBehaviour != null;

        /// <summary>
        /// A scene link counts only while its component is active and enabled. The UnityEvent
        /// counts only when it has persistent listeners.
        /// </summary>
        public bool HasLegacyEvent => (sceneLink != null && sceneLink.isActiveAndEnabled) || (onInteract != null && onInteract.GetPersistentEventCount() > 0);

        // Compatibility: mantiene llamadas antiguas existentes
        [System.Obsolete("Usar GetInteraction(CursorType). Se eliminará.")]
        public HotspotSceneLink SceneLink => sceneLink;

        [System.Obsolete("Usar HasLegacyEvent. Se eliminará.")]
        public bool HasLinkedEvent => HasLegacyEvent;

        /// <summary>
        /// None of the four delays is applied in this class. They are only exposed for the caller
        /// to wait on.
        /// </summary>
        public float DescriptionDelay => descriptionDelay;
        public float ActionDelay => actionDelay;
        public float PerceiveDelay => perceiveDelay;
        public float TalkDelay => talkDelay;

        /// <summary>
        /// Fills in references left empty in the inspector. Awake runs before any Start, so code in
        /// Start sees the filled values.
        /// </summary>
        private void Awake()
        {
            if (hotspotCollider == null)
            {
                hotspotCollider = GetComponent<Collider2D>();
            }

            if (interactionPoint == null)
            {
                // transform.Find with a plain name searches direct children only, so the point
                // must be a child named exactly InteractionPoint. Otherwise it stays null and
                // HasInteractionPoint is false.
                interactionPoint = transform.Find("InteractionPoint");
            }
        }

        /// <summary>
        /// Highlighting is optional: without an assigned visual, HoverEnter and HoverExit do
        /// nothing.
        /// </summary>
        public void HoverEnter()
        {
            if (visual != null)
            {
                visual.Show();
            }
        }

        public void HoverExit()
        {
            if (visual != null)
            {
                visual.Hide();
            }
        }

        /// <summary>
        /// Builds the label text for each cursor. Action always composes its template with the
        /// name. Perceive and Talk return an empty string when their behaviour is unassigned. Any
        /// other cursor gets the bare description.
        /// </summary>
        public string GetHoverText(NORDERIA.GameState.CursorType cursor)
        {
            switch (cursor)
            {
                case NORDERIA.GameState.CursorType.Action:
                    // Example: actionHoverText "Usar " with descriptionText "Puerta" gives "Usar
                    // Puerta".
                    return Compose(actionHoverText, descriptionText);

                case NORDERIA.GameState.CursorType.Perceive:
                    if (!HasInteraction(NORDERIA.GameState.CursorType.Perceive)) return string.Empty;
                    return Compose(perceiveHoverText, descriptionText);

                case NORDERIA.GameState.CursorType.Talk:
                    if (!HasInteraction(NORDERIA.GameState.CursorType.Talk)) return string.Empty;
                    return Compose(talkHoverText, descriptionText);

                default:
                    return descriptionText;
            }
        }

        /// <summary>
        /// Joins template and name with exactly one space and handles either part being null or
        /// empty.
        /// </summary>
        private static string Compose(string template, string name)
        {
            bool hasTemplate = !string.IsNullOrEmpty(template);
            bool hasName = !string.IsNullOrEmpty(name);

            if (!hasTemplate && !hasName) return string.Empty;
            if (!hasTemplate) return name;
            // With no name, the template alone is returned without its trailing spaces, so "Usar "
            // becomes "Usar".
            if (!hasName) return template.TrimEnd();
            // Trimming first and adding one space gives the same result whether or not the
            // template ends in a space: "Hablar con" and "Hablar con " with "Puerta" both give
            // "Hablar con Puerta".
            return template.TrimEnd() + " " + name;
        }

        /// <summary>
        /// Action moves if either of its two flags is set. Cursors other than the three listed
        /// return false.
        /// </summary>
        public bool ShouldMoveToInteractionPoint(NORDERIA.GameState.CursorType cursor)
        {
            switch (cursor)
            {
                case NORDERIA.GameState.CursorType.Action:
                    return moveToInteractionPointBeforeDescription || moveToInteractionPointBeforeAction;
                case NORDERIA.GameState.CursorType.Perceive:
                    return moveToInteractionPointBeforePerceive;
                case NORDERIA.GameState.CursorType.Talk:
                    return moveToInteractionPointBeforeTalk;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Action is always available because its description runs even without an event. Perceive
        /// and Talk need their behaviour field assigned.
        /// </summary>
        public bool HasInteraction(NORDERIA.GameState.CursorType cursor)
        {
            switch (cursor)
            {
                case NORDERIA.GameState.CursorType.Action:
                    return true;
                case NORDERIA.GameState.CursorType.Perceive:
                    return perceiveEventBehaviour != null;
                case NORDERIA.GameState.CursorType.Talk:
                    return talkEventBehaviour != null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null for Action while executeActionEvent is off, for an unassigned field, and
        /// for a component that does not implement IHotspotEvent.
        /// </summary>
        public IHotspotEvent GetInteraction(NORDERIA.GameState.CursorType cursor)
        {
            switch (cursor)
            {
                case NORDERIA.GameState.CursorType.Action:
                    if (!executeActionEvent) return null;
                    return actionEventBehaviour as IHotspotEvent;

                case NORDERIA.GameState.CursorType.Perceive:
                    return perceiveEventBehaviour as IHotspotEvent;

                case NORDERIA.GameState.CursorType.Talk:
                    return talkEventBehaviour as IHotspotEvent;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs the cursor's IHotspotEvent with a new context that carries this hotspot and the
        /// cursor. Action also requires executeActionEvent, and when no IHotspotEvent resolves it
        /// falls back to the Obsolete events. Other cursors with no event do nothing.
        /// </summary>
        public void ExecuteInteraction(NORDERIA.GameState.CursorType cursor)
        {
            if (cursor == NORDERIA.GameState.CursorType.Action)
            {
                if (!executeActionEvent) return;

                var actionEvent = GetInteraction(cursor);
                if (actionEvent != null)
                {
                    var context = new HotspotEventContext { Hotspot = this, Cursor = cursor };
                    actionEvent.Execute(context);
                    // Returning here stops the Obsolete events from firing as well once an
                    // IHotspotEvent has run.
                    return;
                }

                if (HasLegacyEvent)
                {
                    ExecuteLegacy();
                }

                return;
            }

            var evt = GetInteraction(cursor);
            if (evt != null)
            {
                var context = new HotspotEventContext { Hotspot = this, Cursor = cursor };
                evt.Execute(context);
            }
        }

        /// <summary>
        /// Runs the scene link only while its component is active and enabled, then invokes the
        /// UnityEvent. Both can fire in one call.
        /// </summary>
        public void ExecuteLegacy()
        {
            if (sceneLink != null && sceneLink.isActiveAndEnabled)
            {
                sceneLink.Execute();
            }

            onInteract?.Invoke();
        }

        /// <summary>
        /// Prefers the collider bounds centre, which differs from the transform position when the
        /// collider is offset. The Vector3 result is narrowed to Vector2, dropping z.
        /// </summary>
        public Vector2 GetFacingTarget()
        {
            if (hotspotCollider != null)
            {
                return hotspotCollider.bounds.center;
            }
            return transform.position;
        }
    }
}
