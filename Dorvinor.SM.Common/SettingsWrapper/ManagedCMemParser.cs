using System;
using System.Collections;
using System.IO;

namespace SettingsWrapper
{
	/// <summary>
	/// An INI file held in memory: "[section]" lines open a section, "name=value" lines fill it.
	/// </summary>
	public class ManagedCMemParser
	{
		private bool m_bCaseSensitive;
		private Hashtable m_sections;

		public ManagedCMemParser(bool bCaseSensitive)
		{
			m_bCaseSensitive = bCaseSensitive;
			m_sections = NewTable();
		}

		/// <summary>
		/// Replaces what was loaded before with the sections of the file.
		/// </summary>
		public void LoadFile(string szPath)
		{
			Hashtable sections = NewTable();
			Hashtable section = null;
			foreach (string szRawLine in File.ReadAllLines(szPath))
			{
				string szLine = szRawLine.Trim();
				if (szLine.StartsWith("[") && szLine.EndsWith("]"))
				{
					string szName = szLine.Substring(1, szLine.Length - 2).Trim();
					section = (Hashtable)sections[szName];
					if (section == null)
					{
						section = NewTable();
						sections[szName] = section;
					}
				}
				else if (section != null && szLine.IndexOf('=') > 0)
				{
					int nEquals = szLine.IndexOf('=');
					section[szLine.Substring(0, nEquals).Trim()] = szLine.Substring(nEquals + 1).Trim();
				}
			}
			m_sections = sections;
		}

		/// <summary>
		/// The names and values of a section, or null when the file has no such section.
		/// </summary>
		public Hashtable Root(string szSection)
		{
			return (Hashtable)m_sections[szSection];
		}

		private Hashtable NewTable()
		{
			return m_bCaseSensitive ? new Hashtable() : new Hashtable(StringComparer.OrdinalIgnoreCase);
		}
	}
}
