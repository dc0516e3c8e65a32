/*
 * Carries the hotspot and cursor that ExecuteInteraction passes to an IHotspotEvent.
 */
using UnityEngine;
using NORDERIA.GameState;

namespace NORDERIA.Interactions
{
    public sealed class HotspotEventContext
    {
        public HotspotController Hotspot;
        public CursorType Cursor;
    }
}
