using System;
using System.Text.RegularExpressions;

namespace NORDERIA.Friends
{
    /// <summary>
    /// Validación de nombres de amigo: longitud 1..15 y caracteres permitidos.
    /// Los caracteres prohibidos son aquellos que no son seguros para el filesystem y URLs.
    /// </summary>
    public static class FriendNameValidator
    {
        public const int MinLength = 1;
        public const int MaxLength = 15;

        // Caracteres prohibidos: control (0x00-0x1F), separadores de ruta, dos puntos, comillas.
        private static readonly Regex ForbiddenChars = new Regex(@"[/\\:""\x00-\x1F]");

        public enum ValidationCode
        {
            Ok,
            Empty,
            TooLong,
            ForbiddenChars
        }

        public static ValidationCode Validate(string rawName, out string trimmedName)
        {
            trimmedName = (rawName ?? string.Empty).Trim();
            if (trimmedName.Length < MinLength)
            {
                return ValidationCode.Empty;
            }

            if (trimmedName.Length > MaxLength)
            {
                return ValidationCode.TooLong;
            }

            if (ForbiddenChars.IsMatch(trimmedName))
            {
                return ValidationCode.ForbiddenChars;
            }

            return ValidationCode.Ok;
        }

        public static bool NamesAreEqual(string a, string b)
        {
            if (a == null || b == null)
            {
                return false;
            }

            return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
