using System.Collections.Generic;

namespace NORDERIA.Save
{
    /// <summary>
    /// Contenido de defaultSettings.json: lista de amigos y amigo activo.
    /// </summary>
    [System.Serializable]
    public class DefaultSettings
    {
        public int settingsVersion;
        public List<FriendProfileData> friends;
        public string activeFriendId;
    }
}
