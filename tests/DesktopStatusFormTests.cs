using System;
using System.Diagnostics;
using System.Globalization;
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
		/// <summary>
		/// Captured at construction so Dispose can restore the culture and context that tests
		/// change on this thread.
		/// </summary>
		private CultureInfo m_uiCulture = Thread.CurrentThread.CurrentUICulture;
		private CultureInfo m_culture = Thread.CurrentThread.CurrentCulture;
		private SynchronizationContext m_context = SynchronizationContext.Current;
		private DesktopStatusForm m_form;

		public override void Dispose()
		{
			// Closes a panel left open by a test that failed before its own Shutdown.
			if (m_form != null)
				Shutdown();
			Thread.CurrentThread.CurrentUICulture = m_uiCulture;
			Thread.CurrentThread.CurrentCulture = m_culture;
			SynchronizationContext.SetSynchronizationContext(m_context);
			base.Dispose();
		}

		/// <summary>
		/// As Application.Run does, the panel's thread gets the context that brings the
		/// registry monitor's events to it.
		/// </summary>
		private DesktopStatusForm ShowPanel()
		{
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			m_form = new DesktopStatusForm();
			m_form.Show();
			// Handles the messages queued by Show before the test looks at the panel.
			Application.DoEvents();
			return m_form;
		}

		/// <summary>
		/// Raises FormClosing as a Windows shutdown does, then disposes the panel.
		/// </summary>
		private FormClosingEventArgs Shutdown()
		{
			FormClosingEventArgs shutdown = new FormClosingEventArgs(CloseReason.WindowsShutDown, false);
			// OnFormClosing is protected, so reflection raises the shutdown close directly. Tests
			// read Cancel from the returned args to see whether the panel vetoed it.
			typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_form, new object[] { shutdown });
			m_form.Dispose();
			m_form = null;
			return shutdown;
		}

		private T Find<T>(string szName) where T : Control
		{
			// Searches nested controls too. An unknown name throws IndexOutOfRangeException.
			return (T)m_form.Controls.Find(szName, true)[0];
		}

		/// <summary>
		/// Pumps past a few ticks of the panel's 500 ms timer.
		/// </summary>
		private void RunTicks()
		{
			Stopwatch watch = Stopwatch.StartNew();
			// 1200 ms covers at least two ticks of the 500 ms timer.
			WaitFor(() => watch.ElapsedMilliseconds > 1200);
		}

		[Fact]
		public void PlacedFromTheSettingsOrTenPixelsFromTheRightAndTop()
		{
			ShowPanel();
			Assert.Equal(Screen.PrimaryScreen.WorkingArea.Width - m_form.Width - 10, m_form.Location.X);
			Assert.Equal(10, m_form.Location.Y);
			// The panel reads its position when it starts, so the settings go in between two
			// panels.
			Shutdown();

			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "DesktopStatusX", 100);
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "DesktopStatusY", 200);
			ShowPanel();
			Assert.Equal(new System.Drawing.Point(100, 200), m_form.Location);
		}

		[Fact]
		public void ShownOnlyWhileTheAgentWindowIsUp()
		{
			ShowPanel();
			// With no agent window up, the panel hides itself.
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
			// With no sync configured, the full name stays empty.
			Assert.Equal("", Find<Label>("labelFullname").Text);

			m_agent.StandardInput.WriteLine("bob");
			WaitFor(() => owner.Text == "bob");

			// Deleting the whole key shows "no owner", and a later name is still picked up.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dorvinor\SM\CurrentUser");
			WaitFor(() => owner.Text == "no owner");
			m_agent.StandardInput.WriteLine("carol");
			WaitFor(() => owner.Text == "carol");
		}

		[Fact]
		public void TheOwnersFullNameShowsUnderTheOwner()
		{
			ConfigureSync("ldapsync.dll", "cn=alice,dc=dorvinor,dc=test", SECRET);
			StartAgent("alice");
			ShowPanel();
			WaitFor(() => Find<Label>("labelSessionOwner").Text == "alice");
			Assert.Equal("Alice Example", Find<Label>("labelFullname").Text);
		}

		[Fact]
		public void LockSessionAndHelpNotifyTheAgent()
		{
			StartAgent("alice");
			ShowPanel();
			WaitFor(() => m_form.Visible);

			Find<Button>("buttonLockSession").PerformClick();
			// The agent receives SMNotificationMsg with wParam 0 for lock and 8 for help.
			WaitFor(() => AgentSaid("SMNotificationMsg wParam=0"));
			Find<Button>("buttonHelp").PerformClick();
			WaitFor(() => AgentSaid("SMNotificationMsg wParam=8"));
		}

		[Fact]
		public void TheLanguageSettingSwitchesTheTexts()
		{
			ShowPanel();
			Button lockSession = Find<Button>("buttonLockSession");

			// An unknown transform keeps the English texts. There is no change to wait for, so the
			// timer just runs.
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
			// A close for any other reason is cancelled and the panel stays undisposed.
			m_form.Close();
			Application.DoEvents();
			Assert.False(m_form.IsDisposed);

			Assert.False(Shutdown().Cancel);
		}
	}
}
