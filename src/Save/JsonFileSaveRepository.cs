/*
 * Stores each key as a file under a base folder, where the path is the base path combined with the
 * key. Reading a missing key gives null rather than throwing. Write and Delete report failure by
 * returning false and logging, but only for IO and access errors.
 */
using System;
using System.IO;
using UnityEngine;

namespace NORDERIA.Save
{
    /// <summary>
    /// Repositorio en disco: cada clave es un fichero relativo a la carpeta base.
    /// </summary>
    public sealed class JsonFileSaveRepository : ISaveRepository
    {
        /// <summary>
        /// All keys resolve against this folder; the constructor does not check or create it.
        /// </summary>
        private readonly string _basePath;

        public JsonFileSaveRepository(string basePath)
        {
            _basePath = basePath;
        }

        public bool Exists(string key)
        {
            return File.Exists(GetPath(key));
        }

        public string Read(string key)
        {
            string path = GetPath(key);
            // Returns null for a missing file, so callers can tell "no data" apart from empty
            // content.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public bool Write(string key, string content)
        {
            string path = GetPath(key);
            try
            {
                // Creates any missing folders in the key's own path, so keys may contain
                // subfolders.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, content);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogError($"[JsonFileSaveRepository] No se pudo escribir '{path}': {e.Message}");
                return false;
            }
        }

        public bool Delete(string key)
        {
            string path = GetPath(key);
            try
            {
                // Si no existe no hay nada que borrar: también cuenta como éxito.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // Deleting a key that has no file also returns true.
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogError($"[JsonFileSaveRepository] No se pudo borrar '{path}': {e.Message}");
                return false;
            }
        }

        private string GetPath(string key)
        {
            return Path.Combine(_basePath, key);
        }
    }
}
