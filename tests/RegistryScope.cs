using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorvinor.Tests
{
	/// <summary>
	/// Each test starts and ends with no Software\Dorvinor key in either hive, and with no agent
	/// stand-in running. The run points both hives at a temporary folder.
	/// </summary>
	public abstract class RegistryScope : IDisposable
	{
		protected Process m_agent;
		private List<string> m_agentLines = new List<string>();

		protected RegistryScope()
		{
			Clear();
		}

		public virtual void Dispose()
		{
			StopAgent();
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

		/// <summary>
		/// "secret", uuencoded as the Pwd value holds it; the directory of the tests has it as
		/// the password of cn=alice.
		/// </summary>
		protected const string SECRET = "&<V5C<F5T";

		/// <summary>
		/// One sync, "Corp", whose Path names the module, on the directory server of the tests:
		/// LDAP on its SSL port.
		/// </summary>
		protected static void ConfigureSync(string szModule, string szUser, string szPwd)
		{
			string szPort = Environment.GetEnvironmentVariable(szModule == "ldapsync.dll" ? "LDAPS_PORT" : "LDAP_PORT");
			string szSync = @"Software\Dorvinor\Extensions\SyncManager\Syncs\Corp";
			string szCredentials = @"Software\Dorvinor\Extensions\SyncManager\Corp";
			Set(Registry.LocalMachine, szSync, "Path", @"C:\Program Files\Dorvinor\" + szModule);
			Set(Registry.LocalMachine, szSync + @"\Servers", "Server1", "127.0.0.1:" + szPort);
			Set(Registry.CurrentUser, szCredentials, "User", szUser);
			Set(Registry.CurrentUser, szCredentials, "Pwd", szPwd);
			Set(Registry.CurrentUser, szCredentials, "SMSession", new byte[] { 1 });
		}

		/// <summary>
		/// Runs the message loop of this thread until the condition holds, for ten seconds at most.
		/// </summary>
		protected static void WaitFor(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		protected void StartAgent(string szOwner)
		{
			string szAgent = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../../../../stubs/agent/bin/SMAgent.exe");
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + szAgent + "\" " + szOwner);
			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			m_agent = Process.Start(start);
			m_agent.OutputDataReceived += delegate (object sender, DataReceivedEventArgs e) { lock (m_agentLines) m_agentLines.Add(e.Data); };
			m_agent.BeginOutputReadLine();
			WaitFor(() => AgentSaid("window "));
		}

		protected void StopAgent()
		{
			if (m_agent != null && !m_agent.HasExited)
			{
				m_agent.Kill();
				m_agent.WaitForExit();
			}
		}

		protected bool AgentSaid(string szStart)
		{
			lock (m_agentLines)
				return m_agentLines.Exists(line => line != null && line.StartsWith(szStart));
		}
	}
}
