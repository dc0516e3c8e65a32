namespace NORDERIA.Save
{
    /// <summary>
    /// Perfil de un amigo tal como se guarda en defaultSettings.json.
    /// </summary>
    [System.Serializable]
    public class FriendProfileData
    {
        public string friendId;
        public string displayName;
        public string createdAt;
        public int activeSaveSlot;
    }
}
