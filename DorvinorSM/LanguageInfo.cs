namespace Dorvinor.SM
{
	/// <summary>
	/// Immutable holder. All four fields are set once in the constructor.
	/// </summary>
	internal class LanguageInfo
	{
		internal readonly string m_rfc1766;
		internal readonly string m_country;
		internal readonly string m_language;
		internal readonly string m_transform;

		internal LanguageInfo(string rfc1766, string country, string language, string transform)
		{
			m_rfc1766 = rfc1766;
			m_country = country;
			m_language = language;
			m_transform = transform;
		}
	}
}
