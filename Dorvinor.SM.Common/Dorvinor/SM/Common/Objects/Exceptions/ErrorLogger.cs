using System;
using System.Diagnostics;
using Dorvinor.SM.Localization;

namespace Dorvinor.SM.Common.Objects.Exceptions {

    public class ErrorLogger {

        /// <summary>
        /// Traces the exception at Error level, as the catch blocks elsewhere do.
        /// </summary>
        public ErrorLogger(Exception e) {
            if (SMTrace.Enabled) {
                SMTrace.TraceEvent(SMTraceLevel.Error, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), e, new StackTrace());
            }
        }
    }
}
