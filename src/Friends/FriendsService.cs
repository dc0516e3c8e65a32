/*
 * Holds the friend profiles and the active friend id in memory, writes both to a DefaultSettings
 * object through SaveService, and raises events after each write. Initialize must receive a ready
 * SaveService before the other members are used. It loads the stored list and resets any invalid
 * activeSaveSlot to 1. Create, rename, delete and set-active operations validate names with
 * FriendNameValidator and keep names unique regardless of case. The slot methods act on the active
 * friend's activeSaveSlot and ask SaveService whether per-friend slot data exists. Persist
 * rewrites the whole list and the active id each time it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NORDERIA.Messages;
using NORDERIA.Save;

namespace NORDERIA.Friends
{
    /// <summary>
    /// Gestiona la lista de amigos (máximo 4) y el amigo activo.
    /// Persiste en defaultSettings.json via SaveService.
    /// 
    /// Añade gestión del slot de guardado activo por amigo, leyendo/guardando
    /// FriendProfileData.activeSaveSlot.
    /// </summary>
    public sealed class FriendsService : MonoBehaviour
    {
        /// <summary>
        /// Only TryCreateFriend checks this cap; Load adds stored friends without checking it.
        /// </summary>
        public const int MaxFriends = 4;

        /// <summary>
        /// Renames and slot changes modify these profile objects in place. Persist copies the list
        /// but not the objects it holds.
        /// </summary>
        private readonly List<FriendProfileData> _friends = new List<FriendProfileData>();
        /// <summary>
        /// An empty string means there is no active friend.
        /// </summary>
        private string _activeFriendId = "";
        private SaveService _save;
        private MessagesData _messages;

        public IReadOnlyList<FriendProfileData> Friends => _friends;
        public string ActiveFriendId => _activeFriendId;
        /// <summary>
        /// Set by Initialize; true only when a SaveService was given and it reported ready. When
        /// false, Load is skipped.
        /// </summary>
        public bool IsReady { get; private set; }

        /// <summary>
        /// Raised after create, delete and rename, each time after Persist has run.
        /// </summary>
        public event Action OnFriendsChanged;
        /// <summary>
        /// Raised only when the active id actually changes.
        /// </summary>
        public event Action OnActiveFriendChanged;
        public event Action OnActiveSaveSlotChanged;

        public void Initialize(SaveService save, MessagesData messages)
        {
            _save = save;
            _messages = messages;

            IsReady = _save != null && _save.IsReady;
            if (!IsReady)
            {
                Debug.LogError("[FriendsService] SaveService no listo.");
                return;
            }

            Load();
        }
        
        /// <summary>
        /// Devuelve el slot de guardado activo del amigo activo (o 0 si no hay amigo activo).
        /// </summary>
        public int ActiveSaveSlot
        {
            // Returns 0 when no friend matches the active id.
            get
            {
                var friend = GetActiveFriend();
                return friend != null ? friend.activeSaveSlot : 0;
            }
        }
        
        private void Load()
        {
            // Clearing first makes a reload replace the state instead of appending to it. A
            // missing settings file leaves an empty list and no active friend.
            _friends.Clear();
            _activeFriendId = "";

            if (!_save.ExistsDefaultSettings())
            {
                return;
            }

            if (!_save.TryLoadDefaultSettings(out var ds) || ds == null)
            {
                Debug.LogError("[FriendsService] No se pudo cargar defaultSettings.");
                return;
            }

            if (ds.friends != null)
            {
                _friends.AddRange(ds.friends);
            }

            // The stored id is not checked against the list; an unknown id simply makes
            // GetActiveFriend return null.
            _activeFriendId = ds.activeFriendId ?? "";
            
            bool dirty = false;
            for (int i = 0; i < _friends.Count; i++)
            {
                var friend = _friends[i];
                if (friend == null)
                {
                    continue;
                }
                
                // An out-of-range slot is reset to 1. Persist then runs only if something was
                // corrected, so a clean load writes nothing.
                if (!SavePaths.IsValidSlot(friend.activeSaveSlot))
                {
                    Debug.LogWarning($"[FriendsService] activeSaveSlot inválido ({friend.activeSaveSlot}) en amigo '{friend.friendId}'. Corregido a 1.");
                    friend.activeSaveSlot = 1;
                    dirty = true;
                }
            }

            if (dirty)
            {
                Persist();
            }
        }
        
        public bool TryCreateFriend(string displayName, out string errorMessage)
        {
            errorMessage = null;

            // The count check runs before name validation, so a full list reports the maximum
            // message even for an invalid name.
            if (_friends.Count >= MaxFriends)
            {
                errorMessage = _messages != null ? _messages.friendMaxReached : "Máximo alcanzado.";
                return false;
            }

            var code = FriendNameValidator.Validate(displayName, out string trimmed);
            if (code != FriendNameValidator.ValidationCode.Ok)
            {
                errorMessage = CodeToMessage(code);
                return false;
            }

            // Unicidad case-insensitive.
            foreach (var f in _friends)
            {
                // NamesAreEqual trims both names and compares them ignoring case, so "ana" and
                // "ANA" count as duplicates.
                if (FriendNameValidator.NamesAreEqual(f.displayName, trimmed))
                {
                    errorMessage = _messages != null ? _messages.friendDuplicateName : "Duplicado.";
                    return false;
                }
            }

            // The id is generated from the trimmed name. The "o" format gives a round-trip ISO
            // 8601 UTC timestamp, and every new friend starts on slot 1.
            var fd = new FriendProfileData
            {
                friendId = FriendIdGenerator.Generate(trimmed),
                displayName = trimmed,
                createdAt = DateTime.UtcNow.ToString("o"),
                activeSaveSlot = 1
            };

            _friends.Add(fd);

            // Si no hay amigo activo, éste se convierte en activo.
            bool becameActive = false;
            // The first friend created while none is active becomes the active one.
            if (string.IsNullOrEmpty(_activeFriendId))
            {
                _activeFriendId = fd.friendId;
                becameActive = true;
            }

            Persist();
            OnFriendsChanged?.Invoke();
            if (becameActive)
            {
                OnActiveFriendChanged?.Invoke();
            }

            return true;
        }

        public bool TryDeleteFriend(string friendId)
        {
            // Ids are compared with exact, case-sensitive string equality.
            int idx = _friends.FindIndex(f => f.friendId == friendId);
            if (idx < 0)
            {
                return false;
            }

            bool wasActive = _activeFriendId == friendId;
            _friends.RemoveAt(idx);

            if (wasActive)
            {
                // For example, with the list [A, B, C] and B active, deleting B makes A active.
                // Deleting the last friend leaves "".
                _activeFriendId = _friends.Count > 0 ? _friends[0].friendId : "";
            }

            Persist();
            OnFriendsChanged?.Invoke();
            if (wasActive)
            {
                OnActiveFriendChanged?.Invoke();
            }

            return true;
        }

        public bool TrySetActiveFriend(string friendId)
        {
            int idx = _friends.FindIndex(f => f.friendId == friendId);
            if (idx < 0)
            {
                return false;
            }

            // Choosing the friend that is already active returns true without persisting or
            // raising an event.
            if (_activeFriendId == friendId)
            {
                return true; // Idempotente.
            }

            _activeFriendId = friendId;
            Persist();
            OnActiveFriendChanged?.Invoke();
            return true;
        }

        public bool TryRenameFriend(string friendId, string newName, out string errorMessage)
        {
            errorMessage = null;
            int idx = _friends.FindIndex(f => f.friendId == friendId);
            if (idx < 0)
            {
                errorMessage = _messages != null ? _messages.friendNotFound : "No encontrado.";
                return false;
            }

            var code = FriendNameValidator.Validate(newName, out string trimmed);
            if (code != FriendNameValidator.ValidationCode.Ok)
            {
                errorMessage = CodeToMessage(code);
                return false;
            }

            // Skipping the friend's own index lets a friend be renamed to the same name with
            // different casing, such as "ana" to "Ana".
            for (int i = 0; i < _friends.Count; i++)
            {
                if (i == idx)
                {
                    continue;
                }

                if (FriendNameValidator.NamesAreEqual(_friends[i].displayName, trimmed))
                {
                    errorMessage = _messages != null ? _messages.friendDuplicateName : "Duplicado.";
                    return false;
                }
            }

            _friends[idx].displayName = trimmed;
            Persist();
            OnFriendsChanged?.Invoke();
            return true;
        }
        
        /// <summary>
        /// Devuelve true si el slot indicado existe con datos para el amigo activo.
        /// </summary>
        public bool HasSlotData(int slotNumber)
        {
            var friend = GetActiveFriend();
            // Returns false without asking SaveService when there is no active friend or the slot
            // number is invalid.
            if (friend == null || !SavePaths.IsValidSlot(slotNumber))
            {
                return false;
            }
            return _save.ExistsSlot(friend.friendId, slotNumber);
        }
        
        /// <summary>
        /// Establece el slot de guardado activo del amigo activo y lo persiste.
        /// </summary>
        /// <param name="slotNumber">Slot 1..3.</param>
        /// <param name="errorMessage">Mensaje de error (si falla).</param>
        /// <returns>true si se ha aplicado; false en otro caso.</returns>
        public bool TrySetActiveSaveSlot(int slotNumber, out string errorMessage)
        {
            errorMessage = null;

            var friend = GetActiveFriend();
            if (friend == null)
            {
                errorMessage = "No hay amigo activo.";
                return false;
            }

            if (!SavePaths.IsValidSlot(slotNumber))
            {
                errorMessage = $"Número de slot inválido (1-{SavePaths.SlotCount}).";
                return false;
            }

            // Choosing the slot that is already active returns true without persisting or raising
            // an event.
            if (friend.activeSaveSlot == slotNumber)
            {
                // Ya activo, idempotente.
                return true;
            }

            friend.activeSaveSlot = slotNumber;
            Persist();
            OnActiveSaveSlotChanged?.Invoke();
            return true;
        }

        /// <summary>
        /// Borra los datos del slot dado para el amigo activo. Si era el activo y no quedan slots
        /// con datos, restaura el activo a 1.
        /// </summary>
        public bool TryDeleteSlot(int slotNumber, out string errorMessage)
        {
            errorMessage = null;

            var friend = GetActiveFriend();
            if (friend == null)
            {
                errorMessage = "No hay amigo activo.";
                return false;
            }

            if (!SavePaths.IsValidSlot(slotNumber))
            {
                errorMessage = $"Número de slot inválido (1-{SavePaths.SlotCount}).";
                return false;
            }

            // The slot data is deleted first; if that fails, no in-memory state changes.
            if (!_save.TryDeleteSlot(friend.friendId, slotNumber))
            {
                errorMessage = "No se pudo borrar el slot.";
                return false;
            }

            // For example, if slot 2 is active and gets deleted, it stays 2 while any other slot
            // still holds data; otherwise it resets to 1. If the deleted slot is 1 itself, the
            // value stays 1 but the event still fires.
            bool wasActive = (friend.activeSaveSlot == slotNumber);
            bool changed = false;
            if (wasActive)
            {
                // Restaurar a 1 si no quedan más slots con datos.
                if (!HasAnyOtherSlotData(friend.friendId, slotNumber))
                {
                    friend.activeSaveSlot = 1;
                    changed = true;
                }
            }

            // Runs even when activeSaveSlot did not change.
            Persist();
            
            if (changed)
            {
                OnActiveSaveSlotChanged?.Invoke();
            }

            return true;
        }

        private FriendProfileData GetActiveFriend()
        {
            // Returns null when no friend matches, which includes an empty active id.
            return _friends.Find(f => f.friendId == _activeFriendId);
        }

        private bool HasAnyOtherSlotData(string friendId, int excludedSlotNumber)
        {
            // Checks slots 1 to SlotCount inclusive and skips the slot just deleted.
            for (int s = 1; s <= SavePaths.SlotCount; s++)
            {
                if (s == excludedSlotNumber)
                {
                    continue;
                }

                if (_save.ExistsSlot(friendId, s))
                {
                    return true;
                }
            }
            return false;
        }

        private string CodeToMessage(FriendNameValidator.ValidationCode code)
        {
            if (_messages == null)
            {
                // Without MessagesData, the enum name itself becomes the error text, such as
                // "TooLong".
                return code.ToString();
            }

            switch (code)
            {
                case FriendNameValidator.ValidationCode.Empty:        return _messages.friendEmptyName;
                case FriendNameValidator.ValidationCode.TooLong:      return _messages.friendTooLongName;
                case FriendNameValidator.ValidationCode.ForbiddenChars: return _messages.friendForbiddenChars;
                default:                                              return code.ToString();
            }
        }

        private void Persist()
        {
            // settingsVersion is always 1. A failed save is only logged: the in-memory state is
            // kept and callers still return true.
            var ds = new DefaultSettings
            {
                settingsVersion = 1,
                friends = new List<FriendProfileData>(_friends),
                activeFriendId = _activeFriendId
            };

            if (!_save.TrySaveDefaultSettings(ds))
            {
                Debug.LogError("[FriendsService] Fallo al persistir.");
            }
        }
    }
}
