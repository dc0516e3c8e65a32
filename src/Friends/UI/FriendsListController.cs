using UnityEngine;
using NORDERIA.Bootstrap;

namespace NORDERIA.Friends.UI
{
    /// <summary>
    /// Lista de hasta 4 FriendListItem.
    /// Se suscribe a FriendsService.OnFriendsChanged y OnActiveFriendChanged; no guarda estado propio.
    /// No "posee" el servicio, solo lo observa. No agrega/borra/modifica amigos.
    /// </summary>
    public sealed class FriendsListController : MonoBehaviour
    {
        [SerializeField] private FriendListItem[] slots = new FriendListItem[FriendsService.MaxFriends];

        private void Start()
        {
            TrySubscribe();
            Refresh();
        }

        private void OnEnable()
        {
            // OnEnable de Unity puede correr ANTES que Start() del mismo objeto y antes de que
            // AppRoot se asigne su static Instance (depende del orden de ejecución entre
            // scripts). Si todavía no hay servicio al recibir OnEnable, no se puede llamar
            // Refresh() con confianza: se garantiza un estado limpio y Start() se encarga
            // del refresco real en el primer frame.
            if (TrySubscribe())
            {
                Refresh();
                return;
            }

            ClearAllSlots();
        }

        private void OnDisable()
        {
            if (AppRoot.Exists && AppRoot.Instance.Friends != null)
            {
                AppRoot.Instance.Friends.OnFriendsChanged -= Refresh;
                AppRoot.Instance.Friends.OnActiveFriendChanged -= Refresh;
            }
        }

        private bool TrySubscribe()
        {
            if (!AppRoot.Exists || AppRoot.Instance.Friends == null) return false;

            // Evita doble suscripción si OnEnable/Start corren en el mismo objeto sin OnDisable
            // de por medio.
            AppRoot.Instance.Friends.OnFriendsChanged -= Refresh;
            AppRoot.Instance.Friends.OnActiveFriendChanged -= Refresh;
            AppRoot.Instance.Friends.OnFriendsChanged += Refresh;
            AppRoot.Instance.Friends.OnActiveFriendChanged += Refresh;
            return true;
        }

        private void Refresh()
        {
            FriendsService service = AppRoot.Exists ? AppRoot.Instance.Friends : null;
            if (service == null)
            {
                ClearAllSlots();
                return;
            }

            var friends = service.Friends;
            string activeId = service.ActiveFriendId;

            for (int i = 0; i < slots.Length; i++)
            {
                var item = slots[i];
                if (item == null) continue;
                if (i < friends.Count)
                {
                    bool isActive = friends[i].friendId == activeId;
                    item.SetData(friends[i], isActive);
                }
                else
                {
                    item.Clear();
                }
            }
        }

        private void ClearAllSlots()
        {
            if (slots == null) return;
            foreach (var item in slots)
            {
                if (item != null) item.Clear();
            }
        }
    }
}
