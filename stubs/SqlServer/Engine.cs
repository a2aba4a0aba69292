// Part of the SQL Server stand-in (stubs/SqlServer): runs T-SQL batches on SQLite through
// Microsoft.Data.Sqlite. It translates only what the project's statements need: "dbo." prefixes,
// @parameter names in any case, and text columns that compare and sort case-insensitively as on
// SQL Server's default collation. The column types of the schema (CREATE TABLE) decide the type of
// each result column, and the values are converted to it as SQL Server would.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

enum Kind { Int, BigInt, Bit, DateTime, Float, String, Binary }

/// <summary>One statement's outcome: a result set (Names set) or a row count.</summary>
class Result
{
	public string[] Names;
	public Kind[] Kinds;
	public List<object[]> Rows;
	public long Count;
	public byte Cmd;
}

class SqlError : Exception
{
	public SqlError(string message) : base(message) { }
}

static class Engine
{
	static SqliteConnection db;
	static readonly object gate = new();
	static readonly Regex TextType = new(@"\b(n?varchar|n?char|n?text)\b(\s*\(\s*\d+\s*\))?", RegexOptions.IgnoreCase);
	static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd" };

	public static void Open(string file, string schema)
	{
		bool fresh = !File.Exists(file);
		db = new SqliteConnection("Data Source=" + file);
		db.Open();
		db.CreateCollation("CI", (a, b) => string.Compare(a, b, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase));
		if (fresh)
			Execute(File.ReadAllText(schema), new(), new());
	}

	/// <summary>Runs each statement of a batch; stops at the first error (thrown as SqlError).</summary>
	public static void Execute(string sql, Dictionary<string, object> args, List<Result> results)
	{
		lock (gate)
			foreach (string statement in Split(sql))
				results.Add(Run(statement, args));
	}

	// Splits a batch at ';' outside quotes and comments, drops "dbo." and lower-cases @names.
	// A parameter name as SQLite takes it: lower case, '#' spelled out.
	internal static string Name(string name) => name.ToLowerInvariant().Replace("#", "_x23_");

	static List<string> Split(string sql)
	{
		var list = new List<string>();
		var sb = new StringBuilder();
		for (int i = 0; i < sql.Length; i++)
		{
			char c = sql[i];
			if (c == '\'' || c == '"' || c == '[')
			{
				int j = sql.IndexOf(c == '[' ? ']' : c, i + 1);
				if (j < 0) j = sql.Length - 1;
				sb.Append(sql, i, j - i + 1);
				i = j;
			}
			else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
			{
				int j = sql.IndexOf('\n', i);
				i = j < 0 ? sql.Length : j - 1;
			}
			else if (c == ';')
			{
				list.Add(sb.ToString());
				sb.Clear();
			}
			else if (c == '@')
			{
				int j = i + 1;
				while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '#')) j++;
				sb.Append(Name(sql.Substring(i, j - i)));
				i = j - 1;
			}
			else if ((c == 'd' || c == 'D') && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_')
				&& string.Compare(sql, i, "dbo.", 0, 4, StringComparison.OrdinalIgnoreCase) == 0)
				i += 3;
			else if ((char.IsLetter(c) || c == '_') && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_'))
			{
				// T-SQL allows '#' inside a name ("Table#Field" aliases); SQLite needs it quoted.
				int j = i + 1;
				while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '#')) j++;
				string word = sql.Substring(i, j - i);
				sb.Append(word.Contains('#') ? "\"" + word + "\"" : word);
				i = j - 1;
			}
			else
				sb.Append(c);
		}
		list.Add(sb.ToString());
		return list.Where(s => s.Trim().Length > 0).ToList();
	}

	static Result Run(string sql, Dictionary<string, object> args)
	{
		string verb = sql.TrimStart().Split(' ', '\t', '\r', '\n', '(')[0].ToUpperInvariant();
		if (verb == "CREATE" && Regex.IsMatch(sql, @"^\s*create\s+table\b", RegexOptions.IgnoreCase))
			sql = TextType.Replace(sql, "$0 COLLATE CI");
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		foreach (var a in args)
			if (Regex.IsMatch(sql, Regex.Escape(a.Key) + @"\b"))
				cmd.Parameters.AddWithValue(a.Key, Bind(a.Value));
		try
		{
			using var reader = cmd.ExecuteReader();
			if (reader.FieldCount == 0)
				return new Result { Count = reader.RecordsAffected, Cmd = verb switch { "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 } };
			int n = reader.FieldCount;
			var r = new Result { Names = new string[n], Kinds = new Kind[n], Rows = new(), Cmd = 0xC1 };
			var known = new bool[n];
			for (int i = 0; i < n; i++)
				r.Names[i] = reader.GetName(i);
			while (reader.Read())
			{
				var row = new object[n];
				for (int i = 0; i < n; i++)
				{
					row[i] = reader.GetValue(i);
					if (!known[i] && row[i] != DBNull.Value)
					{
						r.Kinds[i] = KindOf(reader.GetDataTypeName(i));
						known[i] = true;
					}
				}
				r.Rows.Add(row);
			}
			for (int i = 0; i < n; i++)
				if (!known[i])
				{
					// Without a value the declared type decides; an expression without one (such as
					// MAX(ID) over an empty table) is sent as int.
					string name = reader.GetDataTypeName(i);
					r.Kinds[i] = name == "BLOB" ? Kind.Int : KindOf(name);
				}
			foreach (var row in r.Rows)
				for (int i = 0; i < n; i++)
					row[i] = To(row[i], r.Kinds[i]);
			r.Count = r.Rows.Count;
			return r;
		}
		catch (SqliteException e)
		{
			throw new SqlError(e.Message);
		}
	}

	// The declared type of a column, or SQLite's storage class of a computed value.
	static Kind KindOf(string type)
	{
		switch (type.ToLowerInvariant())
		{
			case "int": case "integer": case "smallint": case "tinyint": return Kind.Int;
			case "bigint": return Kind.BigInt;
			case "bit": return Kind.Bit;
			case "datetime": case "smalldatetime": case "date": return Kind.DateTime;
			case "float": case "real": case "decimal": case "numeric": case "money": return Kind.Float;
			case "image": case "varbinary": case "binary": case "blob": return Kind.Binary;
			default: return Kind.String;
		}
	}

	static object Bind(object value)
	{
		switch (value)
		{
			case null: return DBNull.Value;
			case bool b: return b ? 1 : 0;
			case DateTime d: return d.ToString(DateFormats[0], CultureInfo.InvariantCulture);
			case decimal m: return (double)m;
			case Guid g: return g.ToString();
			default: return value;
		}
	}

	// Converts a stored value to the column's type as SQL Server converts a value it stores.
	static object To(object v, Kind kind)
	{
		if (v == DBNull.Value) return v;
		string s = v as string;
		try
		{
			switch (kind)
			{
				case Kind.Int:
				case Kind.BigInt:
					long l = v is long x ? x : v is double d ? (long)d : s.Trim().Length == 0 ? 0 : long.Parse(s.Trim(), CultureInfo.InvariantCulture);
					return kind == Kind.Int ? checked((int)l) : (object)l;
				case Kind.Bit:
					if (s == null) return Convert.ToDouble(v) != 0;
					s = s.Trim();
					return s.Equals("true", StringComparison.OrdinalIgnoreCase) || s != "" && !s.Equals("false", StringComparison.OrdinalIgnoreCase) && double.Parse(s, CultureInfo.InvariantCulture) != 0;
				case Kind.Float:
					return s == null ? Convert.ToDouble(v) : double.Parse(s, CultureInfo.InvariantCulture);
				case Kind.DateTime:
					return ParseDate(s.Trim());
				case Kind.String:
					return s ?? Convert.ToString(v, CultureInfo.InvariantCulture);
				default:
					return v as byte[] ?? Encoding.Unicode.GetBytes(s ?? Convert.ToString(v, CultureInfo.InvariantCulture));
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException || e is NullReferenceException)
		{
			throw new SqlError("Conversion failed when converting the value '" + v + "' to data type " + kind.ToString().ToLowerInvariant() + ".");
		}
	}

	// Dates the code sends as text: ISO, German (d.M.yyyy) or US (M/d/yyyy), with or without a time.
	static DateTime ParseDate(string s)
	{
		if (s.Length == 0) return new DateTime(1900, 1, 1);
		if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
			return d;
		var culture = CultureInfo.GetCultureInfo(s.Contains('.') ? "de-DE" : "en-US");
		return DateTime.Parse(s, culture);
	}
}
