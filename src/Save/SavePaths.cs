namespace NORDERIA.Save
{
    /// <summary>
    /// Claves (rutas relativas) de los ficheros de guardado y validación de slots.
    /// </summary>
    public static class SavePaths
    {
        public const int SlotCount = 3;
        public const string DefaultSettingsKey = "defaultSettings.json";

        /// <summary> true si el slot está entre 1 y SlotCount. </summary>
        public static bool IsValidSlot(int slotNumber)
        {
            return slotNumber >= 1 && slotNumber <= SlotCount;
        }

        /// <summary> Clave del fichero de un slot de un amigo, p. ej. "abc123/slot1.json". </summary>
        public static string GetSlotKey(string friendId, int slotNumber)
        {
            return $"{friendId}/slot{slotNumber}.json";
        }
    }
}
