using System;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorvinor.Tests
{
	/// <summary>
	/// Each test starts and ends with no Software\Dorvinor key in either hive. The run points
	/// both hives at a temporary folder.
	/// </summary>
	public abstract class RegistryScope : IDisposable
	{
		protected RegistryScope()
		{
			Clear();
		}

		public virtual void Dispose()
		{
			Clear();
		}

		private static void Clear()
		{
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\Dorvinor", false);
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dorvinor", false);
		}

		protected static void Set(RegistryKey hive, string szKey, string szName, object value)
		{
			using (RegistryKey key = hive.CreateSubKey(szKey))
			{
				key.SetValue(szName, value);
			}
		}
	}
}
