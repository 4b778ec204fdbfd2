using System.Collections.Generic;

namespace DisinstallaLauncherPrecedente
{
    /// <summary>
    /// 
    /// Interfaccia di oggetto <see cref="IErrorResult">IErrorResult</see>
    /// Utilizzato per analizzare i messaggi di errore e le
    /// collection di errori provenienti dai <see cref="CResult">CResult</see>
    /// 
    /// </summary>
    internal interface IErrorResult
    {
        /// <summary>
        /// Both error result classes implement this, so message and errors can be read without
        /// knowing the data type.
        /// </summary>
        string Message { get; }
        IReadOnlyCollection<CError> Errors { get; }
    }
}
