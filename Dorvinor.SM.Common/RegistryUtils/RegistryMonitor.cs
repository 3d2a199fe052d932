using System;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Dorvinor.SM.Common.Objects.Exceptions;

namespace RegistryUtils
{
    /// <summary>
    /// Watches one registry key on a thread of its own, by reading its values again every
    /// interval. The events are raised on the synchronization context of the thread that called
    /// Start, so a form's handlers run on its own thread.
    /// </summary>
    public class RegistryMonitor
    {
        private const int INTERVAL_MS = 200;

        /// <summary>
        /// A value of the key was set, added or removed.
        /// </summary>
        public event EventHandler RegChanged;
        /// <summary>
        /// The key can no longer be opened. It is raised once, and the watching ends.
        /// </summary>
        public event ErrorEventHandler Error;

        private RegistryHive m_hive;
        private string m_subKey;
        private Thread m_thread;
        private ManualResetEvent m_eventTerminate = new ManualResetEvent(false);
        private SynchronizationContext m_context;

        public RegistryMonitor(RegistryHive registryHive, string subKey)
        {
            m_hive = registryHive;
            m_subKey = subKey;
        }

        public void Start()
        {
            m_context = SynchronizationContext.Current;
            m_eventTerminate.Reset();
            // The first reading is taken before Start returns, so a change made right after it
            // is reported too. A key that can't be read raises Error from the thread.
            string szValues = null;
            try
            {
                szValues = ReadValues();
            }
            catch (Exception) { }
            m_thread = new Thread(delegate () { MonitorThread(szValues); });
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Stop()
        {
            m_eventTerminate.Set();
            if (m_thread != null && m_thread != Thread.CurrentThread)
            {
                m_thread.Join();
            }
            m_thread = null;
        }

        private void MonitorThread(string szValues)
        {
            try
            {
                while (!m_eventTerminate.WaitOne(INTERVAL_MS))
                {
                    string szNow = ReadValues();
                    if (szNow != szValues)
                    {
                        szValues = szNow;
                        Raise(delegate { if (RegChanged != null) RegChanged(this, EventArgs.Empty); });
                    }
                }
            }
            catch (Exception ex)
            {
                Raise(delegate { if (Error != null) Error(this, new ErrorEventArgs(ex)); });
            }
        }

        private void Raise(SendOrPostCallback callback)
        {
            if (m_context != null)
            {
                m_context.Post(callback, null);
            }
            else
            {
                callback(null);
            }
        }

        /// <summary>
        /// The names, kinds and contents of all values of the key, as one string.
        /// </summary>
        private string ReadValues()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(m_hive, RegistryView.Default).OpenSubKey(m_subKey))
            {
                new NullVerifier().Verify(key, m_subKey);
                StringBuilder values = new StringBuilder();
                foreach (string szName in key.GetValueNames())
                {
                    object value = key.GetValue(szName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    string szValue = (value is byte[]) ? BitConverter.ToString((byte[])value)
                        : (value is string[]) ? String.Join("\0", (string[])value) : Convert.ToString(value);
                    values.Append(szName).Append('\0').Append(key.GetValueKind(szName)).Append('\0').Append(szValue).Append('\n');
                }
                return values.ToString();
            }
        }
    }
}
