/*
 * Builds a friend id from a display name: a lowercase slug of at most 12 characters with accents
 * removed, an underscore, then a 4-character random hex suffix. For example, "José María" becomes
 * "jose_maria" and then something like "jose_maria_3f0a". If the slug comes out empty, only the
 * suffix is returned, such as "3f0a".
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace NORDERIA.Friends
{
    /// <summary>
    /// Genera el friendId: slug del displayName + sufijo aleatorio hex 4 chars.
    /// </summary>
    public static class FriendIdGenerator
    {
        /// <summary>
        /// The cap is applied after underscores are collapsed and trimmed, and a trailing
        /// underscore left by the cut is also trimmed, so the slug can end up shorter than 12
        /// characters.
        /// </summary>
        private const int MaxSlugLength = 12;
        private const int SuffixLength = 4;

        public static string Generate(string displayName)
        {
            string slug = BuildSlug(displayName);
            string suffix = BuildHexSuffix(SuffixLength);
            
            if (!string.IsNullOrEmpty(slug))
            {
                return slug + "_" + suffix;
            }

            return suffix;
        }

        private static string BuildSlug(string displayName)
        {
            if (string.IsNullOrWhiteSpace(displayName))
            {
                return string.Empty;
            }

            // Normalizar Unicode y eliminar acentos.
            string normalized = displayName.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder(normalized.Length);
            
            foreach (char c in normalized)
            {
                var category = CharUnicodeInfo.GetUnicodeCategory(c);
                // FormD splits "é" into "e" plus a combining mark, so skipping NonSpacingMark
                // keeps the base letter.
                if (category == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }

                // Letters and digits are lowercased, while whitespace, '_' and '-' become '_'.
                // Every other character is dropped, so "Ana-Luz!" becomes "ana_luz".
                if (char.IsLetterOrDigit(c))
                {
                    sb.Append(char.ToLowerInvariant(c));
                }
                else if (char.IsWhiteSpace(c) || c == '_' || c == '-')
                {
                    sb.Append('_');
                }
            }

            string raw = sb.ToString();
            // Colapsar underscores múltiples.
            while (raw.Contains("__"))
            {
                // One Replace pass is not enough: "___" becomes "__", so the loop runs until no
                // double underscore remains.
                raw = raw.Replace("__", "_");
            }

            raw = raw.Trim('_');
            if (raw.Length > MaxSlugLength)
            {
                // For example, "maximiliano_perez" (17 characters) is cut to "maximiliano_" and
                // then trimmed to "maximiliano" (11 characters).
                raw = raw.Substring(0, MaxSlugLength).TrimEnd('_');
            }

            return raw;
        }

        private static string BuildHexSuffix(int length)
        {
            var sb = new StringBuilder(length);
            const string hex = "0123456789abcdef";
            for (int i = 0; i < length; i++)
            {
                // Range(int, int) excludes its upper bound, so the index falls in 0..15.
                sb.Append(hex[UnityEngine.Random.Range(0, hex.Length)]);
            }

            return sb.ToString();
        }
    }
}
