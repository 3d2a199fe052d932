/*
 * A NullReferenceException that records the null value's name in Name, while its message stays the
 * base default.
 */
using System;

namespace Dorvinor.SM.Common.Objects.Exceptions {

    public class SMNullReferenceException : NullReferenceException {

        private string m_szName;

        public SMNullReferenceException(string szName) {
            m_szName = szName;
        }

        public string Name {
            get { return m_szName; }
        }
    }
}
