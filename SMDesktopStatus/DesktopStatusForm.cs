/*
 * Shows a small borderless window with the current session owner, visible only while a window with
 * a fixed title exists. A 500 ms timer sets visibility, starts a registry monitor once the
 * per-user key exists, and checks the language setting on each tick. The monitor's change handler
 * decrypts the stored user name with DPAPI and refreshes both labels. Closing is refused except at
 * Windows shutdown, and both buttons post a notification message to that window.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Dorvinor.SM;
using Dorvinor.SM.Common.Controls.Settings;
using Dorvinor.SM.Common.Objects;
using Dorvinor.SM.Common.Objects.Fullname;
using Dorvinor.SM.Localization;
using Dorvinor.SM.Common;

namespace SMDesktopStatus
{
	public partial class DesktopStatusForm : Form
	{
		/// <summary>
		/// Null until the key first exists, and again after a monitor error; the timer then builds
		/// a new monitor on a later tick.
		/// </summary>
		private RegistryUtils.RegistryMonitor m_usernameMonitor;
		/// <summary>
		/// Culture name last applied; UpdateLanguage compares against it so Localize runs only when
		/// the setting changes.
		/// </summary>
		private string m_currentLanguage;

		public DesktopStatusForm()
		{
			InitializeComponent();
			this.Localize();
			m_currentLanguage = LanguageInfo.LoadLanguageXML();
		}

		private void Localize()
		{
			this.buttonLockSession.Text = LocalizedStrings.DesktopStatus.Get("LockSession");
			this.buttonHelp.Text = LocalizedStrings.DesktopStatus.Get("Help");
			this.groupBoxSessionOwner.Text = LocalizedStrings.DesktopStatus.Get("SessionOwner");
		}

		private void DesktopStatusForm_Load(object sender, EventArgs e)
		{
			// Default X puts the form 10 pixels from the right of the primary working area, e.g.
			// 1920 - 205 - 10 = 1705.
			int targetX = SettingsMonitorControl.GetSetting(SettingsKeys.Path.DesktopStatusX, SettingType.STInt, new SettingValue(Screen.PrimaryScreen.WorkingArea.Width - this.Size.Width - 10));
			int targetY = SettingsMonitorControl.GetSetting(SettingsKeys.Path.DesktopStatusY, SettingType.STInt, new SettingValue(10));
			this.SetDesktopLocation(targetX, targetY);
			this.SendToBack();
		}

		private void m_usernameMonitor_Error(object sender, ErrorEventArgs e)
		{
			if (SMTrace.Enabled)
				SMTrace.TraceEvent(SMTraceLevel.Error, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), "DesktopStatusForm.m_usernameMonitor_Error", new StackTrace());
			try
			{
				// Dropping the reference lets timerStatus_Tick create a fresh monitor.
				m_usernameMonitor = null;
			}
			catch (ObjectDisposedException) { }
		}

		private void m_usernameMonitor_RegChanged(object sender, EventArgs e)
		{
			// If the key is missing or decryption throws, the labels show this no-owner text and
			// an empty full name; a failure in Fullname alone keeps the decrypted owner.
			string owner = LocalizedStrings.Manager.MgmtForm.NoOwner;
			string fullUsername = "";

			byte[] encryptedUserName;
			byte[] unprotectedUserName;
			DPAPIComp.DataProtector dataProtector;

			using (RegistryKey userKey = Registry.CurrentUser.OpenSubKey(@"Software\Dorvinor\SM\CurrentUser"))
			{
				if (userKey != null)
				{
					try
					{
						dataProtector = new DPAPIComp.DataProtector(DPAPIComp.DataProtector.Store.USE_USER_STORE);
						encryptedUserName = (byte[])userKey.GetValue("UserName");
						unprotectedUserName = dataProtector.Decrypt(encryptedUserName, null);
						// The decrypted bytes are read as UTF-16 text.
						owner = System.Text.Encoding.Unicode.GetString(unprotectedUserName);
						fullUsername = new Fullname().FullUsername;
					}
					catch (Exception ex)
					{
						if (SMTrace.Enabled)
							SMTrace.TraceEvent(SMTraceLevel.Error, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), ex, new StackTrace());
					}
				}
			}
			labelSessionOwner.Text = owner;
			labelFullname.Text = fullUsername;
		}

		private void DesktopStatusForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Any other close reason is cancelled, so the window cannot be closed by the user.
			if (e.CloseReason == CloseReason.WindowsShutDown)
			{
				try
				{
					if (m_usernameMonitor != null)
						m_usernameMonitor.Stop();
				}
				catch (ObjectDisposedException) { }
			}
			else
				e.Cancel = true;
		}

		private void UpdateLanguage()
		{
			string display = SettingsMonitorControl.GetSetting(SettingsKeys.Path.VgoLanguageCU, SettingType.STString, new SettingValue(String.Empty));
			// An empty setting leaves the current culture untouched.
			if (display.Length > 0)
			{
				try
				{
					// Any exception from this lookup or from building the culture is traced as a
					// warning and the language stays as it was.
					LanguageInfo language = LanguageInfo.TransformMap[display];
					if (language != null && language.m_rfc1766 != null)
					{
						if (m_currentLanguage == null || language.m_rfc1766 != m_currentLanguage)
						{
							// UI and formatting cultures are both switched on the UI thread before
							// Localize rereads the button and group texts.
							CultureInfo culture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(language.m_rfc1766, false);
							m_currentLanguage = language.m_rfc1766;
							Thread.CurrentThread.CurrentCulture = culture;
							this.Localize();
						}
					}
				}
				catch (Exception ex)
				{
					if (SMTrace.Enabled)
						SMTrace.TraceEvent(SMTraceLevel.Warning, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), ex, new StackTrace());
				}
			}
		}

		private void timerStatus_Tick(object sender, EventArgs e)
		{			
			// Visibility follows whether the window titled below exists, rechecked every tick.
			this.Visible = !Win32Window.FindWindow(null, "v-GO SM").IsNull;

			if (m_usernameMonitor == null)
			{
				RegistryKey userKey = Registry.CurrentUser.OpenSubKey(@"Software\Dorvinor\SM\CurrentUser");
				if (userKey != null)
				{
					// The key is opened only to see that it exists.
					userKey.Close();
					m_usernameMonitor = new RegistryUtils.RegistryMonitor(RegistryHive.CurrentUser, @"Software\Dorvinor\SM\CurrentUser");
					m_usernameMonitor.RegChanged += new EventHandler(m_usernameMonitor_RegChanged);
					m_usernameMonitor.Error += new ErrorEventHandler(m_usernameMonitor_Error);
					m_usernameMonitor.Start();
					// The monitor reports only later changes, so this call fills the labels with
					// the current value at once.
					m_usernameMonitor_RegChanged(this, null); // Trigger an initial call to update UI.
				}
				else
				{
					// While the key is absent the labels are reset on every tick.
					labelSessionOwner.Text = LocalizedStrings.Manager.MgmtForm.NoOwner;
					labelFullname.Text = "";
				}
			}

			UpdateLanguage();
		}

		private void buttonLockSession_Click(object sender, EventArgs e)
		{
			Win32Window window = Win32Window.FindWindow(null, "v-GO SM");
			if (!window.IsNull)
				window.PostMessage(Win32Window.RM_SMNotificationMsg, 0, 0);

			this.SendToBack();
		}
		
		private void buttonHelp_Click(object sender, EventArgs e)
		{
			Win32Window window = Win32Window.FindWindow(null, "v-GO SM");
			// Same message as the lock button but with a wParam of 8.
			if (!window.IsNull)
				window.PostMessage(Win32Window.RM_SMNotificationMsg, 8, 0);
		}
	}
}
