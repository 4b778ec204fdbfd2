using System;
using System.Collections.Generic;

namespace DisinstallaLauncherPrecedente
{
    /// <summary>
    /// Une classe base dal quale derivano tutte le classi per incapsulare
    /// il risultato di un'operazione, che contiene le seguenti informazioni:
    /// 
    /// - Status di completamento
    /// - Messaggio restituito come risposta
    /// - Errori restituiti
    /// - Dati restituiti
    /// 
    /// Questa classe rende più facile passare tra layer un insieme di
    /// informazioni piuttosto ampio sul risultato di in'operazione
    /// 
    /// </summary>
    public abstract class CResult
    {
        // Status di completamento operazione
        public bool Success { get; protected set; }

        // Riferimento alla negazione dello status di completamento operazione
        public bool Failure => !Success;

        // Messaggio della risposta
        public virtual string GetMessage() => "";

        // Elenco degli errori
        public virtual IReadOnlyCollection<CError> GetErrors() => Array.Empty<CError>();

        // Eventuali dati aggiuntivi sull'errore
        public object AdditionalData { get; set; }
    }
}
