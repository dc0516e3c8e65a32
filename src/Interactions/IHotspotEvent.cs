namespace NORDERIA.Interactions
{
    /// <summary>
    /// Contrato de un evento de hotspot.
    ///
    /// PARA CREAR UN EVENTO NUEVO:
    /// Crear un script que implemente IHotspotEvent.
    /// </summary>
    public interface IHotspotEvent
    {
        /// <summary>
        /// Llamado cuando el jugador confirma el hotspot (clic o acción).
        /// </summary>
        void Execute(HotspotEventContext context);
    }
}
