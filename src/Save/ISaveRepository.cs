namespace NORDERIA.Save
{
    /// <summary>
    /// Contrato de repositorio para SaveService.
    /// Cualquier implementación puede satisfacer este contrato — disco, nube o in-memory —
    /// sin cambiar ni una línea de SaveService.
    /// </summary>
    public interface ISaveRepository
    {
        /// <summary> Declara si la clave existe en el backend. </summary>
        bool Exists(string key);
        /// <summary> Retorna el contenido serializado asociado a la clave, o null si no existe. </summary>
        string Read(string key);
        /// <summary> Persiste el contenido bajo la clave. Retorna true si la operación es exitosa. </summary>
        bool Write(string key, string content);
        
        /// <summary> Elimina la entrada de la clave, sea archivo o no. </summary>
        bool Delete(string key);
    }
}
