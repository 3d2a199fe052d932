/*
 * Verify throws SMNullReferenceException carrying the given name when the object is null, and
 * otherwise does nothing.
 */
using System;

namespace Dorvinor.SM.Common.Objects.Exceptions {
    
    public class NullVerifier {

        public NullVerifier() {
        }

        public void Verify(Object obj, string szName) {
            if (obj == null) {
                throw new SMNullReferenceException(szName);
            }
        }
    }
}
