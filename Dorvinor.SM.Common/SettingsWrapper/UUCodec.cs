using System;
using System.IO;

namespace SettingsWrapper
{
	/// <summary>
	/// Decodes uuencoded text. Each line starts with its byte count, then every four characters
	/// carry three bytes, six bits each, offset by 32.
	/// </summary>
	public class UUCodec
	{
		public byte[] UUDecode(string szEncoded)
		{
			MemoryStream decoded = new MemoryStream();
			foreach (string szLine in szEncoded.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// The "begin mode name" and "end" lines frame the data and carry none.
				if (szLine.StartsWith("begin ") || szLine == "end")
				{
					continue;
				}
				int nLength = (szLine[0] - 32) & 63;
				for (int nPos = 1; nLength > 0; nPos += 4)
				{
					int nBits = 0;
					for (int i = 0; i < 4; i++)
					{
						// Trailing spaces may have been trimmed from the line.
						char c = (nPos + i < szLine.Length) ? szLine[nPos + i] : ' ';
						nBits = (nBits << 6) | ((c - 32) & 63);
					}
					for (int nShift = 16; nShift >= 0 && nLength > 0; nShift -= 8, nLength--)
					{
						decoded.WriteByte((byte)(nBits >> nShift));
					}
				}
			}
			return decoded.ToArray();
		}
	}
}
