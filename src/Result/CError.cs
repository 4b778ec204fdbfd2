namespace DisinstallaLauncherPrecedente
{
    /// <summary>
    /// Rappresentazione di un errore con codice e dettaglio
    /// </summary>
    public class CError
    {
        /// <summary>
        /// Inizializzazione di nuova istanza della classe <see cref="CError"/>
        /// passando i dettagli del singolo errore.
        /// </summary>
        public CError(string details) : this(null, details)
        {
        }
        /// <summary>
        /// Inizializzazione di nuova istanza della classe <see cref="CError"/>
        /// passando nome e codice trovato.
        /// </summary>
        public CError(string code, string details)
        {
            // When built with the single-argument constructor, Code stays null and only Details
            // carries information.
            Code = code;
            Details = details;
        }

        /// <summary>
        /// Codice dell'errore 
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Dettagli aggiuntivi relativi al dell'errore passato
        /// </summary>
        public string Details { get; }
    }
}
