/*
 * Loads per-locale translation tables from text files and serves lookups from them.
 * StringDictionary parses lines of a quoted English string and a quoted translation separated by
 * "::", and ShortcutDictionary parses lines of key combinations in the same layout into a map
 * between AxKeys values. Local picks the files for the current UI culture beside the entry
 * assembly and keeps both tables in static fields. It answers each lookup with the mapped value,
 * or with the input unchanged when there is none. String lookups load the files on first use, but
 * shortcut lookups do not and pass keys through until LoadTranslationFile has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaratia.Constants;
using System.Threading;
using System.Reflection;
using System.Text;

namespace Quaratia.International
{
	/// <summary>
	/// Parses a string table where each line reads "english" :: "translated"; writing _ in place of
	/// the second string copies the first.
	/// </summary>
	static class StringDictionary
	{
		#region File loading

		/// <summary>
		/// Errors from opening the file are thrown rather than reported through error; parse errors
		/// come back as a null table with error set.
		/// </summary>
		public static Dictionary<string, string> LoadFromFile(string fileName, out string error)
		{
			Stream stream = File.OpenRead(fileName);
			Dictionary<string, string> results = LoadFromStream(stream, out error);
			stream.Close();
			return results;
		}

		/// <summary>
		/// Loads a dictionary from a file. If there is a Unicode BOM at the top of the file, it will be treated
		/// as UTF-8 (or whatever the file has become through Subversion's auto-eoln conversion) and the BOM
		/// will be stripped off. Otherwise the file will be treated as UTF-8 without a BOM. (So UTF-16 without
		/// a BOM will be mangled.)
		/// </summary>
		public static Dictionary<string, string> LoadFromStream(Stream input, out string error)
		{
			Dictionary<string, string> toReturn = new Dictionary<string, string>();
			StreamReader reader = new StreamReader(input, Encoding.UTF8);

			// Per-line parse state: the first quoted string, whether "::" has appeared, and the
			// second string; all three are reset at every newline.
			string currEnglish = null;
			bool seenDelim = false;
			string currTranslated = null;
			int currLine = 1;

			try
			{
				bool atEnd = false;
				while (!atEnd)
				{
					// Characters not matched below, such as spaces, tabs and '\r', are skipped
					// between tokens. The end of the stream is handled as a final newline.
					int read = reader.Read();
					atEnd = read == -1;
					char c = atEnd ? '\n' : (char)read;
					switch (c)
					{
					case '"':
						// The first quoted string on a line is the English key; a second is
						// accepted only after "::", and any further string is a syntax error.
						if (currEnglish == null)
							currEnglish = ReadString(reader, currLine);
						else if (currTranslated == null && seenDelim)
							currTranslated = ReadString(reader, currLine);
						else
							throw new Exception(string.Format("Incorrect syntax at line {0}", currLine));
						break;
					case ':':
						// A lone ':' is rejected; only "::" marks the delimiter.
						char c2 = (char)reader.Read();
						if (c2 != ':')
							throw new Exception(string.Format("Unrecognized Constant at line {0}", currLine));
						seenDelim = true;
						break;
					case '_':
						// Copying the English text makes the pair equal, so the newline case
						// stores nothing for that line.
						if (currEnglish != null && currTranslated == null &&
							seenDelim)
							currTranslated = currEnglish;
						break;
					case '\n':
						// A line is stored only when it holds both strings and the delimiter and
						// the two differ; blank, comment-only or incomplete lines are dropped
						// silently. Example: "Open" :: "Ouvrir" adds Open → Ouvrir, while "Save"
						// :: _ adds nothing. A repeated English key is an error.
						if (currEnglish != null && currTranslated != null && seenDelim &&
							currEnglish != currTranslated)
						{
							if (toReturn.ContainsKey(currEnglish))
								throw new Exception(string.Format(
									"English string {0} seen twice", currEnglish));
							toReturn.Add(currEnglish, currTranslated);
						}
						currTranslated = null;
						currEnglish = null;
						seenDelim = false;
						currLine++;
						break;
					case '#':
						while (reader.Peek() != 10 && reader.Peek() != -1)
							reader.Read();
						// The newline is left for the '\n' case, which stores the entry and
						// advances the line count.
						break;
					}
				}
			}
			catch (Exception e)
			{
				// Any failure, including one thrown by ReadString, is reported with the current
				// line, and the load yields null instead of a partial table.
				error = string.Format("Error at line {0}: {1}", currLine, e.Message);
				return null;
			}
			
			reader.Close();
			
			error = null;
			return toReturn;
		}
	
		/// <summary>
		/// Reads from just after an opening quote to the closing quote, decoding backslash escapes;
		/// a string cannot span lines, and a newline, carriage return or end of stream inside it
		/// throws.
		/// </summary>
		private static string ReadString(StreamReader reader, int lineNumber)
		{
			StringBuilder toReturn = new StringBuilder();
			while (true)
			{
				int read = reader.Read();
				if (read == -1)
					throw new Exception(string.Format("Unterminated string at line {0}", lineNumber));
				char c = (char)read;
				switch (c)
				{
				case '\n':
				case '\r':
					throw new Exception(string.Format("Unterminated string at line {0}", lineNumber));
				case '"':
					return toReturn.ToString();
				case '\\':
					char? escapedChar = GetEscapedChar((char)reader.Read());
					// An unrecognised escape drops both the backslash and the character after it.
					if (escapedChar == null)
						continue;
					toReturn.Append(escapedChar.Value);
					break;
				default:
					toReturn.Append(c);
					break;
				}
			}
		}

		/// <summary>
		/// Quotes and backslash stand for themselves, and n, r and t stand for newline, carriage
		/// return and tab; any other character gives null.
		/// </summary>
		private static char? GetEscapedChar(char c)
		{
			switch (c)
			{
			case '\'':
			case '"':
			case '\\':
				return c;
			case 'n':
				return '\n';
			case 'r':
				return '\r';
			case 't':
				return '\t';
			default:
				return null;
			}
		}

		#endregion File loading
	}

	/// <summary>
	/// Parses shortcut remappings where each line reads key :: key; a key is built by OR-ing ^ for
	/// Control, ~ for Alt, a bracketed AxKeys member name and printable characters.
	/// </summary>
	static class ShortcutDictionary
	{
		#region File loading

		public static Dictionary<AxKeys, AxKeys> LoadFromFile(string fileName, out string error)
		{
			Stream stream = File.OpenRead(fileName);
			Dictionary<AxKeys, AxKeys> results = LoadFromStream(stream, out error);
			stream.Close();
			return results;
		}

		public static Dictionary<AxKeys, AxKeys> LoadFromStream(Stream input, out string error)
		{
			Dictionary<AxKeys, AxKeys> toReturn = new Dictionary<AxKeys,AxKeys>();
			StreamReader reader = new StreamReader(input, Encoding.UTF8);

			AxKeys currKeyCode = AxKeys.None;
			bool seenDelim = false;
			AxKeys currTranslatedKeyCode = AxKeys.None;
			int currLine = 1;

			try
			{
				bool atEnd = false;
				while (!atEnd)
				{
					int read = reader.Read();
					atEnd = read == -1;
					char c = atEnd ? '\n' : (char)read;
					switch (c)
					{
						case '\t':
						case '\r':
						case ' ':
							break;
						case '[':
							// Each part goes into the source key before "::" and into the target
							// key after it, so parts can appear in any order.
							if (!seenDelim)
								currKeyCode |= ReadKeyChar(reader);
							else
								currTranslatedKeyCode |= ReadKeyChar(reader);
							break;
						case '~':
							if (!seenDelim)
								currKeyCode |= AxKeys.Alt;
							else
								currTranslatedKeyCode |= AxKeys.Alt;
							break;
						case '^':
							if (!seenDelim)
								currKeyCode |= AxKeys.Control;
							else
								currTranslatedKeyCode |= AxKeys.Control;
							break;
						case '_':
							if (currKeyCode != AxKeys.None && currTranslatedKeyCode == AxKeys.None &&
								seenDelim)
								currTranslatedKeyCode = currKeyCode;
							break;
						case '\n':
							// A line is stored once the source key is set and "::" has appeared,
							// even if nothing follows the delimiter, which leaves the target as
							// AxKeys.None. Example: ^x :: ~y maps Control with code 88 to Alt with
							// code 89.
							if (currKeyCode != AxKeys.None && seenDelim)
							{
								if (toReturn.ContainsKey(currKeyCode))
									throw new Exception("Key code seen twice");
								toReturn.Add(currKeyCode, currTranslatedKeyCode);
							}
							currTranslatedKeyCode = currKeyCode = AxKeys.None;
							seenDelim = false;
							currLine++;
							break;
						case ':':
							char c2 = (char)reader.Read();
							if (c2 != ':')
								throw new Exception("Unrecognized Constant");
							seenDelim = true;
							break;
						case '#':
							while (reader.Peek() != 10 && reader.Peek() != -1)
								reader.Read();
							break;
						default:
							// Letters are upper-cased first, so 'x' and 'X' both give 88; codes
							// outside 33 to 126, printable ASCII without space, are rejected.
							int keyCodeInt = c.ToString().ToUpper()[0];
							if (keyCodeInt < 33 || keyCodeInt > 126)
								throw new Exception(string.Format("Character {0} not allowed.", c));
							if (!seenDelim)
								currKeyCode = currKeyCode | (AxKeys)keyCodeInt;
							else
								currTranslatedKeyCode = currTranslatedKeyCode | (AxKeys)keyCodeInt;
							break;
					}
				}
			}
			catch (Exception e)
			{
				error = string.Format("Error at line {0}: {1}", currLine, e.Message);
				return null;
			}

			reader.Close();

			error = null;
			return toReturn;
		}

		/// <summary>
		/// Collects characters up to ']' and parses them as an AxKeys member name; an unknown name
		/// makes Enum.Parse throw, and end of stream before ']' throws, both reported by the
		/// caller's handler.
		/// </summary>
		private static AxKeys ReadKeyChar(StreamReader reader)
		{
			StringBuilder sb = new StringBuilder();
			char c = (char)reader.Read();
			while (c != ']')
			{
				sb.Append(c);
				if (reader.EndOfStream)
					throw new Exception("Unterminated key name");
				c = (char)reader.Read();
			}

			return (AxKeys)Enum.Parse(typeof(AxKeys), sb.ToString());
		}

		#endregion File loading
	}

	internal static class Local
	{
		/// <summary>
		/// Null means not yet loaded, which makes GetString trigger a load; the shortcut table
		/// starts empty so GetKeyData works before any load.
		/// </summary>
		private static Dictionary<string, string> _Strings = null;
		private static Dictionary<AxKeys, AxKeys> _ShortcutMappings = new Dictionary<AxKeys,AxKeys>();

		public static void LoadTranslationFile()
		{
			try
			{
			// Files are looked for under lang beside the entry assembly, first by UI culture name
			// such as lang/fr-FR, then lang/default.
			string locale = Thread.CurrentThread.CurrentUICulture.Name;
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			if (entryAssembly != null)
			{
				FileInfo fi = new FileInfo(entryAssembly.Location);
				DirectoryInfo info = fi.Directory;

				string path = Path.Combine(info.FullName, string.Format("lang/{0}", locale));
				if (!File.Exists(path))
					path = Path.Combine(info.FullName, "lang/default");

				string error;

				if (File.Exists(path))
				{
					_Strings = StringDictionary.LoadFromFile(path, out error);
					// A parse error is rethrown to the caller after the finally block runs.
					if (error != null)
						throw new Exception(error);
				}

				path = Path.Combine(info.FullName, string.Format("lang/{0}.shortcuts", locale));
				if (!File.Exists(path))
					path = Path.Combine(info.FullName, "lang/default.shortcuts");

				if (File.Exists(path))
				{
					_ShortcutMappings = ShortcutDictionary.LoadFromFile(path, out error);
					if (error != null)
						throw new Exception(error);
				}
			}
			}
			finally
			{
				// Runs even when loading throws, so a failed load leaves empty tables rather than
				// null; this also keeps GetString from retrying the load on every call.
				if (_Strings == null)
					_Strings = new Dictionary<string, string>();
				if (_ShortcutMappings == null)
					_ShortcutMappings = new Dictionary<AxKeys, AxKeys>();
			}
		}

		public static string GetString(string englishFormatString, params object[] args)
		{
			// The English format string is translated first, and the translation is then used as
			// the format string with the caller's arguments.
			return string.Format(GetString(englishFormatString), args);
		}

		public static string GetString(string english)
		{
			// If loading throws, the exception reaches this caller, but the table is already empty
			// for later lookups.
			if (_Strings == null)
				LoadTranslationFile();

			string toReturn;
			if (!_Strings.TryGetValue(english, out toReturn))
				return english;
			else
				return toReturn;
		}

		public static AxKeys GetKeyData(AxKeys keyData)
		{
			AxKeys retVal;
			if (!_ShortcutMappings.TryGetValue(keyData, out retVal))
				return keyData;
			else
				return retVal;
		}
	}
}
