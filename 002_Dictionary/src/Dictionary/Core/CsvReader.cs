/*
 * Turns CSV text into objects of T. ReadAll reads the first row as column names and looks up a
 * public property of T for each trimmed name. For each later row it creates a T and stores each
 * field through Convert.ChangeType to that property's type. ReadRow reads one logical row
 * character by character.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dictionary.Core
{
	/// <summary>
	/// Reads comma-separated rows whose first line names the columns; each column fills the
	/// property of T with the same name. Quoted fields may hold commas, "" and line breaks.
	/// </summary>
	public class CsvReader<T> where T : new()
	{
		TextReader reader;

		public CsvReader(TextReader reader)
		{
			this.reader = reader;
		}

		public IEnumerable<T> ReadAll()
		{
			var header = ReadRow();
			if (header == null)
				yield break;
			// A name with no matching property gives null, and that column is skipped in every
			// row.
			var properties = header.ConvertAll(name => typeof(T).GetProperty(name.Trim()));
			List<string> row;
			while ((row = ReadRow()) != null)
			{
				// A blank line reads as a single empty field and produces no item.
				if (row.Count == 1 && row[0].Length == 0)
					continue;
				var item = new T();
				// Stops at the shorter of the row and the header, so extra fields are dropped and
				// missing ones keep T's defaults.
				for (int i = 0; i < row.Count && i < properties.Count; i++)
				{
					if (properties[i] != null)
						properties[i].SetValue(item, Convert.ChangeType(row[i], properties[i].PropertyType));
				}
				yield return item;
			}
		}

		List<string> ReadRow()
		{
			// Returns null only when the input is already at its end.
			int c = reader.Read();
			if (c == -1)
				return null;
			var fields = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			// Outside quotes, a newline ends the row and a carriage return is dropped, so both LF
			// and CRLF line ends work.
			for (; c != -1; c = reader.Read())
			{
				if (quoted)
				{
					// Inside quotes, a doubled quote adds one quote, so "a""b" reads as a"b; a
					// single quote closes the quoted part.
					if (c == '"' && reader.Peek() == '"')
						sb.Append((char)reader.Read());
					else if (c == '"')
						quoted = false;
					else
						sb.Append((char)c);
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					fields.Add(sb.ToString());
					sb.Clear();
				}
				else if (c == '\n')
					break;
				else if (c != '\r')
					sb.Append((char)c);
			}
			fields.Add(sb.ToString());
			return fields;
		}
	}
}
