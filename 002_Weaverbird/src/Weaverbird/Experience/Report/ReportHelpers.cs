using System;
using Weaverbird.Experience.Exceptions;

namespace Weaverbird.Experience.Report
{
    public static class ReportHelpers
    {
        /// <summary>
        /// True for a failure worth a bug report: one of Weaverbird's own exceptions only when it
        /// is an error of the processing (level Exception), as the others tell of a cancel, a time
        /// out or input the operation does not take; any other exception, as nothing expected it.
        /// </summary>
        public static bool ShouldBeReported(this Exception exception)
        {
            IWbException known = exception as IWbException;
            return known == null || known.LogLevel == LogLevel.Exception;
        }
    }
}
