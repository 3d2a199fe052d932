namespace Dorvinor.SM.Branded
{
	/// <summary>
	/// The product names and copyright line that the localized strings fill in.
	/// </summary>
	public class BrandedStrings
	{
		public class Common
		{
			public const string SMProductName = "Dorvinor SM";
			public const string SSOProductName = "Dorvinor SSO";
			public const string Copyright = "Copyright (c) Dorvinor. All rights reserved.";
		}
	}
}
