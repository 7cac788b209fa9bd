/*
 * Reads a whole CSV file into a DataTable of string columns named by its header line, using its
 * own quote-aware splitter. Problems come back as out flags: file not found, duplicate header
 * names (which stops the read), and rows dropped for a wrong field count. Blank lines are ignored
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace SOLRANEX.Utilities
{
    public static class CSVHandler
    {
        /// <summary>
        /// The CSV file's rows (its first line names the columns) as a table of text; a line whose count of fields is not the header's is left out
        /// </summary>
        public static DataTable DataTableFromCSV(string filePath, out List<string> columnnames, out bool hadDuplicateColumns, out bool hadErrorInLines, out bool isNotFound)
        {
            var table = new DataTable();
            columnnames = new List<string>();
            hadDuplicateColumns = hadErrorInLines = false;
            // A null, blank or missing path returns an empty table with isNotFound set instead of
            // throwing.
            isNotFound = string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath);
            if (isNotFound)
            {
                return table;
            }
            // Whitespace-only lines are removed before the header is taken, so the first non-blank
            // line is the header.
            var lines = File.ReadAllLines(filePath).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
            if (lines.Count == 0)
            {
                return table;
            }
            columnnames = SplitLine(lines[0]).Select(c => c.Trim()).ToList();
            // Names are compared case-insensitively, e.g. headers "Id,id" count as duplicates. The
            // table then comes back with no columns, though columnnames still holds both names.
            hadDuplicateColumns = columnnames.Distinct(StringComparer.OrdinalIgnoreCase).Count() != columnnames.Count;
            if (hadDuplicateColumns)
            {
                return table;
            }
            foreach (var name in columnnames)
            {
                table.Columns.Add(name, typeof(string));
            }
            foreach (var line in lines.Skip(1))
            {
                var fields = SplitLine(line);
                // e.g. with 3 headers, the line "a,b" gives 2 fields and is skipped. The flag
                // tells the caller that data was lost.
                if (fields.Count != columnnames.Count)
                {
                    hadErrorInLines = true;
                    continue;
                }
                // Fields are trimmed after splitting, so spaces just inside quotes at a field's
                // edges are removed too.
                table.Rows.Add(fields.Select(f => (object)f.Trim()).ToArray());
            }
            return table;
        }

        /// <summary>
        /// The fields of a CSV line; a field in double quotes may hold commas, and "" in it stands for a quote
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            // Walks the line once, tracking whether it is inside quotes. Inside quotes, commas are
            // text and "" yields one quote. Outside, a quote starts quoting and a comma ends the
            // field. e.g. a,"b,""c""",d gives a | b,"c" | d.
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            // The last field is added after the loop, so "a," gives two fields with the second
            // empty, and an empty line gives one empty field.
            fields.Add(field.ToString());
            return fields;
        }
    }
}
