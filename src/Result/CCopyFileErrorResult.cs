using System;
using System.Collections.Generic;

namespace DisinstallaLauncherPrecedente
{
    /// <summary>
    /// Imposta una classe di errore specifica per la copiatura dei files
    /// </summary>
    public class CCopyFileErrorResult : CErrorResult
    {
        /// <summary>
        /// Holds the exception passed by the caller; it is stored as given, even if null.
        /// </summary>
        public Exception Exception { get; }

        public CCopyFileErrorResult(string message, Exception ex)
            : base(message)
        {
            Exception = ex;
        }

        public CCopyFileErrorResult(string message, IReadOnlyCollection<CError> errors, Exception ex)
        : base(message, errors)
        {
            Exception = ex;
        }
    }
}
