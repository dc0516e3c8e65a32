/*
 * Holds the player-facing texts for the friends feature and the "Others" panel as an asset, so
 * they can be edited in the inspector rather than in code. Each field's initializer only sets the
 * value a newly created asset starts with. Once an asset exists, the value saved in it is what
 * gets read.
 */
using UnityEngine;

namespace NORDERIA.Messages
{
    /// <summary>
    /// Adds an entry under the NORDERIA submenu of the asset Create menu; the new asset is named
    /// MessagesData by default.
    /// </summary>
    [CreateAssetMenu(fileName = "MessagesData", menuName = "NORDERIA/Messages Data")]
    public sealed class MessagesData : ScriptableObject
    {
        /// <summary>
        /// Header and Tooltip only group and annotate the fields in the inspector; they do not
        /// change the stored values.
        /// </summary>
        [Header("Amigos: errores")]
        [Tooltip("Se muestra al intentar crear un amigo con la lista llena.")]
        public string friendMaxReached = "Máximo de 4 amigos alcanzado.";
        [Tooltip("Se muestra cuando ya existe un amigo con ese nombre.")]
        public string friendDuplicateName = "Ya existe un amigo con ese nombre.";
        [Tooltip("Se muestra cuando el amigo indicado no existe.")]
        public string friendNotFound = "No se ha encontrado el amigo.";
        [Tooltip("Se muestra cuando el nombre está vacío.")]
        public string friendEmptyName = "El nombre no puede estar vacío.";
        [Tooltip("Se muestra cuando el nombre supera la longitud máxima.")]
        public string friendTooLongName = "El nombre no puede tener más de 15 caracteres.";
        [Tooltip("Se muestra cuando el nombre contiene caracteres no permitidos.")]
        public string friendForbiddenChars = "El nombre contiene caracteres no permitidos.";

        /// <summary>
        /// These feedback lines describe the popup's state rather than an error, such as having no
        /// friends yet or the service being unavailable.
        /// </summary>
        [Header("Amigos: feedback del popup")]
        [Tooltip("Se muestra cuando todavía no hay ningún amigo.")]
        public string friendsNoneFeedback = "Crea al menos un amigo para empezar.";
        [Tooltip("Se muestra cuando ya hay algún amigo creado.")]
        public string friendsPresentFeedback = "Elige tu amigo activo y pulsa Aplicar.";
        [Tooltip("Se muestra cuando el servicio de amigos no está disponible.")]
        public string friendServiceUnavailable = "El servicio de amigos no está disponible.";

        /// <summary>
        /// These texts are labels for the panel's title, its four tabs and its two buttons.
        /// </summary>
        [Header("Panel Otros")]
        [Tooltip("Título del panel.")]
        public string othersTitle = "Otros";
        [Tooltip("Etiqueta de la pestaña Opciones.")]
        public string othersTabOptions = "Opciones";
        [Tooltip("Etiqueta de la pestaña Guardar/Cargar.")]
        public string othersTabSaveLoad = "Guardar/Cargar";
        [Tooltip("Etiqueta de la pestaña Logros.")]
        public string othersTabAchievements = "Logros";
        [Tooltip("Etiqueta de la pestaña Créditos.")]
        public string othersTabCredits = "Créditos";
        [Tooltip("Etiqueta del botón Volver.")]
        public string othersButtonVolver = "Volver";
        [Tooltip("Etiqueta del botón que vuelve al menú de inicio.")]
        public string othersButtonMenuStart = "Menú inicio";
        /// <summary>
        /// This is a prefix; the active friend's name is meant to follow it.
        /// </summary>
        [Tooltip("Prefijo del texto del amigo activo.")]
        public string othersActiveFriendLabel = "Amigo activo:";
    }
}
