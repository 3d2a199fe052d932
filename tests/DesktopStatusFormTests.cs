using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SMDesktopStatus;
using Xunit;

namespace Dorvinor.Tests
{
	/// <summary>
	/// Drives the real panel through its own surface, with the agent stand-in as the agent.
	/// </summary>
	public class DesktopStatusFormTests : RegistryScope
	{
		private CultureInfo m_uiCulture = Thread.CurrentThread.CurrentUICulture;
		private CultureInfo m_culture = Thread.CurrentThread.CurrentCulture;
		private DesktopStatusForm m_form;
		private Process m_agent;
		private List<string> m_agentLines = new List<string>();

		public override void Dispose()
		{
			if (m_form != null)
				m_form.Dispose();
			StopAgent();
			Thread.CurrentThread.CurrentUICulture = m_uiCulture;
			Thread.CurrentThread.CurrentCulture = m_culture;
			base.Dispose();
		}

		private DesktopStatusForm ShowPanel()
		{
			m_form = new DesktopStatusForm();
			m_form.Show();
			Application.DoEvents();
			return m_form;
		}

		private T Find<T>(string szName) where T : Control
		{
			return (T)m_form.Controls.Find(szName, true)[0];
		}

		/// <summary>
		/// Runs the panel's message loop until the condition holds, for ten seconds at most.
		/// </summary>
		private void WaitFor(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Pumps past a few ticks of the panel's 500 ms timer.
		/// </summary>
		private void RunTicks()
		{
			Stopwatch watch = Stopwatch.StartNew();
			WaitFor(() => watch.ElapsedMilliseconds > 1200);
		}

		private void StartAgent(string szOwner)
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

		private void StopAgent()
		{
			if (m_agent != null && !m_agent.HasExited)
			{
				m_agent.Kill();
				m_agent.WaitForExit();
			}
		}

		private bool AgentSaid(string szStart)
		{
			lock (m_agentLines)
				return m_agentLines.Exists(line => line != null && line.StartsWith(szStart));
		}

		[Fact]
		public void PlacedFromTheSettingsOrTenPixelsFromTheRightAndTop()
		{
			ShowPanel();
			Assert.Equal(Screen.PrimaryScreen.WorkingArea.Width - m_form.Width - 10, m_form.Location.X);
			Assert.Equal(10, m_form.Location.Y);
			m_form.Dispose();

			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "DesktopStatusX", 100);
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "DesktopStatusY", 200);
			ShowPanel();
			Assert.Equal(new System.Drawing.Point(100, 200), m_form.Location);
		}

		[Fact]
		public void ShownOnlyWhileTheAgentWindowIsUp()
		{
			ShowPanel();
			WaitFor(() => !m_form.Visible);
			StartAgent("alice");
			WaitFor(() => m_form.Visible);
			StopAgent();
			WaitFor(() => !m_form.Visible);
		}

		[Fact]
		public void TheOwnerFollowsTheProtectedUserName()
		{
			ShowPanel();
			Label owner = Find<Label>("labelSessionOwner");
			WaitFor(() => owner.Text == "no owner");

			StartAgent("alice");
			WaitFor(() => owner.Text == "alice");
			Assert.Equal("", Find<Label>("labelFullname").Text);

			m_agent.StandardInput.WriteLine("bob");
			WaitFor(() => owner.Text == "bob");

			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dorvinor\SM\CurrentUser");
			WaitFor(() => owner.Text == "no owner");
			m_agent.StandardInput.WriteLine("carol");
			WaitFor(() => owner.Text == "carol");
		}

		[Fact]
		public void LockSessionAndHelpNotifyTheAgent()
		{
			StartAgent("alice");
			ShowPanel();
			WaitFor(() => m_form.Visible);

			Find<Button>("buttonLockSession").PerformClick();
			WaitFor(() => AgentSaid("SMNotificationMsg wParam=0"));
			Find<Button>("buttonHelp").PerformClick();
			WaitFor(() => AgentSaid("SMNotificationMsg wParam=8"));
		}

		[Fact]
		public void TheLanguageSettingSwitchesTheTexts()
		{
			ShowPanel();
			Button lockSession = Find<Button>("buttonLockSession");

			Set(Registry.CurrentUser, @"Software\Dorvinor", "Language", "XYZ");
			RunTicks();
			Assert.Equal("Lock Session", lockSession.Text);

			Set(Registry.CurrentUser, @"Software\Dorvinor", "Language", "DEU");
			WaitFor(() => lockSession.Text == "Sitzung sperren");
			Assert.Equal("Hilfe", Find<Button>("buttonHelp").Text);
			Assert.Equal("Sitzungsbesitzer:", Find<GroupBox>("groupBoxSessionOwner").Text);
			WaitFor(() => Find<Label>("labelSessionOwner").Text == "kein Besitzer");
		}

		[Fact]
		public void OnlyAWindowsShutdownCloses()
		{
			ShowPanel();
			m_form.Close();
			Application.DoEvents();
			Assert.False(m_form.IsDisposed);

			FormClosingEventArgs shutdown = new FormClosingEventArgs(CloseReason.WindowsShutDown, false);
			typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_form, new object[] { shutdown });
			Assert.False(shutdown.Cancel);
		}
	}
}
