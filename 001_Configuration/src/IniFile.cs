using System.Collections.Generic;
using System.IO;
using System.Text;


namespace Configuration
{
	/// <summary>
	/// Create a New INI file to store or load data
	/// </summary>
	public class IniFile
	{
		// Managed equivalents of the kernel32 profile functions (kernel32 is not present on every platform).
		static readonly object _fileLock = new object();

		/// <summary>
		/// Reads the whole file, then replaces the first matching key in the section or adds it,
		/// and rewrites the whole file. It always returns 1.
		/// </summary>
		static long WritePrivateProfileString(string section,string key, string val,string filePath)
		{
			lock (_fileLock)
			{
				List<string> lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath)) : new List<string>();
				int start = FindSection(lines, section);
				if (start < 0)
				{
					lines.Add("[" + section + "]");
					lines.Add(key + "=" + val);
				}
				else
				{
					int insert = start + 1;
					// insert ends up just after the last non-blank line of the section. A new key
					// therefore goes before any blank lines that separate this section from the
					// next one.
					for (int i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
					{
						if (lines[i].Trim().Length > 0) insert = i + 1;
						if (KeyOf(lines[i]) == key.ToLowerInvariant())
						{
							lines[i] = key + "=" + val;
							insert = -1;
							break;
						}
					}
					if (insert >= 0) lines.Insert(insert, key + "=" + val);
				}
				File.WriteAllLines(filePath, lines.ToArray());
				return 1;
			}
		}

		static int GetPrivateProfileString(string section,string key,string def,StringBuilder retVal,int size,string filePath)
		{
			string value = def;
			lock (_fileLock)
			{
				if (File.Exists(filePath))
				{
					List<string> lines = new List<string>(File.ReadAllLines(filePath));
					int start = FindSection(lines, section);
					// start >= 0 ends the loop at once when the section is absent.
					for (int i = start + 1; start >= 0 && i < lines.Count && !IsSection(lines[i]); i++)
					{
						if (KeyOf(lines[i]) == key.ToLowerInvariant())
						{
							value = lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
							break;
						}
					}
				}
			}
			// The value is cut to size - 1 characters, e.g. 254 for a size of 255. The default is
			// returned when the file, section or key is missing.
			if (value.Length >= size) value = value.Substring(0, size - 1);
			retVal.Append(value);
			return value.Length;
		}

		static bool IsSection(string line)
		{
			return line.Trim().StartsWith("[");
		}

		static int FindSection(List<string> lines, string section)
		{
			// Matches the first bracketed line whose trimmed name equals the section, ignoring
			// case. Returns -1 when there is none.
			return lines.FindIndex(l => IsSection(l) && string.Equals(l.Trim().Trim('[', ']').Trim(), section, System.StringComparison.OrdinalIgnoreCase));
		}

		static string KeyOf(string line)
		{
			int eq = line.IndexOf('=');
			// Lines without '=' and comment lines starting with ';' give null, so they never match
			// a key. Keys are lower-cased, so lookups ignore case, but a replaced line takes the
			// caller's casing.
			return eq < 0 || line.TrimStart().StartsWith(";") ? null : line.Substring(0, eq).Trim().ToLowerInvariant();
		}

		#region Public Procedures
		/// <summary>
		/// Write Data to the INI File
		/// </summary>
		/// <param name="Section"></param>
		/// Section name
		/// <param name="Key"></param>
		/// Key Name
		/// <param name="Value"></param>
		/// Value Name
		public static void IniWriteString(string fileName, string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, fileName);
		}		

		/// <summary>
		/// Reads data from the INI File
		/// </summary>
		/// <param name="Section"></param>
		/// Section Name
		/// <param name="Key"></param>
		/// Key Name
		/// <param name="Default"></param>
		/// when not found default value
		public static string IniReadString(string fileName, string Section, string Key, string Default)
		{
			StringBuilder retVal = new StringBuilder(255);
			GetPrivateProfileString(Section, Key, Default, retVal, 255, fileName);
			return retVal.ToString();
		}
		#endregion	

	}
}
