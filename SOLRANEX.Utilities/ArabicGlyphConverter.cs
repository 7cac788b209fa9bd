using System.Collections.Generic;
using System.Text;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// Shapes Arabic text for renderers that draw characters one by one: each letter becomes its presentation form
    /// (isolated, final, initial or medial) by whether it joins the letters beside it; lam-alef becomes its ligature
    /// </summary>
    public static class ArabicGlyphConverter
    {
        // letter: isolated, final, initial, medial (initial and medial 0 when the letter does not join the next one)
        private static readonly Dictionary<char, char[]> Forms = new Dictionary<char, char[]>
        {
            { '\u0621', new[] { '\uFE80', '\uFE80', '\0', '\0' } }, { '\u0622', new[] { '\uFE81', '\uFE82', '\0', '\0' } },
            { '\u0623', new[] { '\uFE83', '\uFE84', '\0', '\0' } }, { '\u0624', new[] { '\uFE85', '\uFE86', '\0', '\0' } },
            { '\u0625', new[] { '\uFE87', '\uFE88', '\0', '\0' } }, { '\u0626', new[] { '\uFE89', '\uFE8A', '\uFE8B', '\uFE8C' } },
            { '\u0627', new[] { '\uFE8D', '\uFE8E', '\0', '\0' } }, { '\u0628', new[] { '\uFE8F', '\uFE90', '\uFE91', '\uFE92' } },
            { '\u0629', new[] { '\uFE93', '\uFE94', '\0', '\0' } }, { '\u062A', new[] { '\uFE95', '\uFE96', '\uFE97', '\uFE98' } },
            { '\u062B', new[] { '\uFE99', '\uFE9A', '\uFE9B', '\uFE9C' } }, { '\u062C', new[] { '\uFE9D', '\uFE9E', '\uFE9F', '\uFEA0' } },
            { '\u062D', new[] { '\uFEA1', '\uFEA2', '\uFEA3', '\uFEA4' } }, { '\u062E', new[] { '\uFEA5', '\uFEA6', '\uFEA7', '\uFEA8' } },
            { '\u062F', new[] { '\uFEA9', '\uFEAA', '\0', '\0' } }, { '\u0630', new[] { '\uFEAB', '\uFEAC', '\0', '\0' } },
            { '\u0631', new[] { '\uFEAD', '\uFEAE', '\0', '\0' } }, { '\u0632', new[] { '\uFEAF', '\uFEB0', '\0', '\0' } },
            { '\u0633', new[] { '\uFEB1', '\uFEB2', '\uFEB3', '\uFEB4' } }, { '\u0634', new[] { '\uFEB5', '\uFEB6', '\uFEB7', '\uFEB8' } },
            { '\u0635', new[] { '\uFEB9', '\uFEBA', '\uFEBB', '\uFEBC' } }, { '\u0636', new[] { '\uFEBD', '\uFEBE', '\uFEBF', '\uFEC0' } },
            { '\u0637', new[] { '\uFEC1', '\uFEC2', '\uFEC3', '\uFEC4' } }, { '\u0638', new[] { '\uFEC5', '\uFEC6', '\uFEC7', '\uFEC8' } },
            { '\u0639', new[] { '\uFEC9', '\uFECA', '\uFECB', '\uFECC' } }, { '\u063A', new[] { '\uFECD', '\uFECE', '\uFECF', '\uFED0' } },
            { '\u0641', new[] { '\uFED1', '\uFED2', '\uFED3', '\uFED4' } }, { '\u0642', new[] { '\uFED5', '\uFED6', '\uFED7', '\uFED8' } },
            { '\u0643', new[] { '\uFED9', '\uFEDA', '\uFEDB', '\uFEDC' } }, { '\u0644', new[] { '\uFEDD', '\uFEDE', '\uFEDF', '\uFEE0' } },
            { '\u0645', new[] { '\uFEE1', '\uFEE2', '\uFEE3', '\uFEE4' } }, { '\u0646', new[] { '\uFEE5', '\uFEE6', '\uFEE7', '\uFEE8' } },
            { '\u0647', new[] { '\uFEE9', '\uFEEA', '\uFEEB', '\uFEEC' } }, { '\u0648', new[] { '\uFEED', '\uFEEE', '\0', '\0' } },
            { '\u0649', new[] { '\uFEEF', '\uFEF0', '\0', '\0' } }, { '\u064A', new[] { '\uFEF1', '\uFEF2', '\uFEF3', '\uFEF4' } },
        };

        // lam followed by an alef: isolated and final ligature
        private static readonly Dictionary<char, char[]> LamAlef = new Dictionary<char, char[]>
        {
            { '\u0622', new[] { '\uFEF5', '\uFEF6' } }, { '\u0623', new[] { '\uFEF7', '\uFEF8' } },
            { '\u0625', new[] { '\uFEF9', '\uFEFA' } }, { '\u0627', new[] { '\uFEFB', '\uFEFC' } },
        };

        /// <summary>
        /// Characters missing from the table, such as spaces, digits and marks, are copied
        /// unchanged and break joining on both sides. Null or empty input is returned as is.
        /// </summary>
        public static string ConvertToArabicGlyphs(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var shaped = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char letter = text[i];
                if (!Forms.TryGetValue(letter, out var forms))
                {
                    shaped.Append(letter);
                    continue;
                }
                // Joining is judged on the raw previous character. After a lam-alef pair, that
                // character is the alef, which never joins forward, so the next letter starts
                // unjoined.
                bool joinsPrevious = i > 0 && JoinsNext(text[i - 1]);
                // Only lam directly followed by one of the four alefs forms a ligature. It has
                // just isolated and final forms because alef never joins the letter after it.
                if (letter == '\u0644' && i + 1 < text.Length && LamAlef.TryGetValue(text[i + 1], out var ligature))
                {
                    shaped.Append(ligature[joinsPrevious ? 1 : 0]);
                    // The alef is consumed here so it is not shaped a second time.
                    i++;
                    continue;
                }
                // A letter joins forward only if it has an initial form and the next character is
                // in the table. Hamza is excluded even though it is in the table: its final form
                // equals its isolated one, so it takes no joined shape.
                bool joinsNext = forms[2] != '\0' && i + 1 < text.Length && Forms.ContainsKey(text[i + 1]) && text[i + 1] != '\u0621';
                // Index into forms: joined on both sides gives 3 (medial), previous only gives 1
                // (final), next only gives 2 (initial), neither gives 0 (isolated).
                shaped.Append(joinsPrevious ? (joinsNext ? forms[3] : forms[1]) : (joinsNext ? forms[2] : forms[0]));
            }
            return shaped.ToString();
        }

        /// <summary>
        /// Hamza, alef, dal, reh, waw and the other letters stored with 0 initial forms return
        /// false. So does every character outside the table.
        /// </summary>
        private static bool JoinsNext(char letter)
        {
            return Forms.TryGetValue(letter, out var forms) && forms[2] != '\0';
        }
    }
}
