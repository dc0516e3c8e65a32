/*
 * Turns default settings and game states into JSON with JsonUtility and stores them, through an
 * injected repository, under keys built by SavePaths. Initialize must run first. The slot save and
 * load methods check IsReady and return Failed until a repository is set, while the
 * default-settings methods and ExistsSlot/TryDeleteSlot have no such check and need it to have
 * been called with a repository. On load, a null read gives Failed and text that does not parse
 * gives SlotCorrupted, both through the shared TryFromJson helper.
 */
using System;
using UnityEngine;

namespace NORDERIA.Save
{
    /// <summary>
    /// Serializa con JsonUtility y persiste a través del ISaveRepository:
    /// defaultSettings.json y los slots de guardado de cada amigo.
    /// </summary>
    public sealed class SaveService : MonoBehaviour
    {
        private ISaveRepository _repository;

        public bool IsReady { get; private set; }

        public void Initialize(ISaveRepository repository)
        {
            _repository = repository;
            // IsReady is the only guard that SaveSlot and LoadSlot test, so a null repository
            // leaves it false and makes them return Failed rather than touch the repository.
            IsReady = _repository != null;
            if (!IsReady)
            {
                Debug.LogError("[SaveService] Initialize recibió un repositorio null.");
            }
        }

        // -------------------- defaultSettings.json --------------------

        public bool ExistsDefaultSettings()
        {
            return _repository.Exists(SavePaths.DefaultSettingsKey);
        }

        /// <summary> false si el fichero no existe o no se puede leer. </summary>
        public bool TryLoadDefaultSettings(out DefaultSettings settings)
        {
            settings = null;
            string json = _repository.Read(SavePaths.DefaultSettingsKey);
            if (json == null)
            {
                return false;
            }

            return TryFromJson(json, out settings);
        }

        public bool TrySaveDefaultSettings(DefaultSettings settings)
        {
            return _repository.Write(SavePaths.DefaultSettingsKey, JsonUtility.ToJson(settings));
        }

        // -------------------- Slots --------------------

        public bool ExistsSlot(string friendId, int slotNumber)
        {
            return _repository.Exists(SavePaths.GetSlotKey(friendId, slotNumber));
        }

        public bool TryDeleteSlot(string friendId, int slotNumber)
        {
            return _repository.Delete(SavePaths.GetSlotKey(friendId, slotNumber));
        }

        public SaveResult SaveSlot(string friendId, int slotNumber, NORDERIA.GameState.GameState state)
        {
            // Slot numbers outside 1..SlotCount (for example 0 or 4 with three slots) fail before
            // any JSON is built or written.
            if (!IsReady || !SavePaths.IsValidSlot(slotNumber))
            {
                return SaveResult.Failed;
            }

            string json = JsonUtility.ToJson(state);
            return _repository.Write(SavePaths.GetSlotKey(friendId, slotNumber), json)
                ? SaveResult.Success
                : SaveResult.Failed;
        }

        public SaveResult LoadSlot(string friendId, int slotNumber, out NORDERIA.GameState.GameState state)
        {
            state = null;
            if (!IsReady || !SavePaths.IsValidSlot(slotNumber))
            {
                return SaveResult.Failed;
            }

            string json = _repository.Read(SavePaths.GetSlotKey(friendId, slotNumber));
            if (json == null)
            {
                // A null read gives Failed rather than SlotCorrupted; only text that fails to
                // parse counts as corrupted.
                return SaveResult.Failed;
            }

            return TryFromJson(json, out state) ? SaveResult.Success : SaveResult.SlotCorrupted;
        }

        /// <summary>
        /// JsonUtility lanza ArgumentException con JSON mal formado, o puede devolver null:
        /// en ambos casos el contenido se considera ilegible.
        /// </summary>
        private static bool TryFromJson<T>(string json, out T value) where T : class
        {
            try
            {
                value = JsonUtility.FromJson<T>(json);
            }
            catch (ArgumentException e)
            {
                Debug.LogError($"[SaveService] JSON ilegible ({typeof(T).Name}): {e.Message}");
                value = null;
                return false;
            }

            // Text that parses without throwing can still yield null, and that is reported as
            // false without the log written on the exception path.
            return value != null;
        }
    }
}
