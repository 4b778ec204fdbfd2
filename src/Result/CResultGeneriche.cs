using System;
using System.Collections.Generic;

namespace DisinstallaLauncherPrecedente
{
    /// <summary>
    /// 
    /// Classe in evidenza delle varie <see cref="CResult"/> possibili.
    /// 
    /// Tutte le altre classi derivano da questa, con l'aggiunta del tipo
    /// generico se necessario.
    /// 
    /// </summary>
    public abstract class CResult<T> : CResult
    {
        private T _data;

        // Costruttore
        protected CResult(T data)
        {
            // Error results pass default here, which is null for reference types and false or 0
            // for value types such as bool.
            Data = data;
        }

        // Dati allegati alla Restituzione
        public T Data
        {
            get => _data;
            // The setter is public, so Data can be replaced after creation, including on an error
            // result.
            set => _data = value;
        }
    }

    /// <summary>
    /// 
    /// Classi di successo generiche senza allegati <see cref="CResult">CResult</see>
    /// 
    /// </summary>
    public class CSuccessResult : CResult
    {

        /// <summary>
        ///  Inizializzazione di nuova istanza della classe <see cref="CSuccessResult"/>
        /// </summary>
        public CSuccessResult()
        {
            // A success without data carries no message, so GetMessage returns the base empty
            // string.
            Success = true;
        }
    }

    /// <summary>
    /// 
    /// Classe di successo generiche con dati allegati <see cref="CResult">CResult</see> generica
    /// 
    /// </summary>
    public class CSuccessResult<T> : CResult<T>
    {
        /// <summary>
        /// Inizializzazione di nuova istanza della classe <see cref="CSuccessResult{T}">CSuccessResult{T}</see>,
        /// passando un'istanza di tipo T al costruttore base <see cref="CResult{T}">CResult{T}</see>.
        /// </summary>
        public CSuccessResult(T data) : base(data)
        {
            // Success is set after the base constructor has stored the data.
            Success = true;
        }
    }

    /// <summary>
    /// 
    /// Classi di fallimento generiche senza allegati <see cref="CResult">CResult</see>
    /// 
    /// </summary>
    public class CErrorResult : CResult, IErrorResult
    {
        // Inizializzazione di nuova istanza della classe <see cref="CErrorResult"/>
        // Passando un messaggio, poi passa al costruttore seguente, creando una lista vuota
        public CErrorResult(string message) : this(message, Array.Empty<CError>())
        {
        }

        // Inizializzazione di nuova istanza della classe <see cref="CErrorResult"/>
        // Passando un messaggio dell'errore ottenuto e una coleciotn di istanze errore <see cref="System.Collections.Generic.IReadOnlyCollection{CError}"/>
        public CErrorResult(string message, IReadOnlyCollection<CError> errors)
        {
            Message = message;
            Success = false;
            // A null collection is replaced by an empty one, so GetErrors never returns null for
            // this type.
            Errors = errors ?? Array.Empty<CError>();
        }

        // Propriety con Messsaggio di errore
        public string Message { get; }

        // Propriety con errori
        public IReadOnlyCollection<CError> Errors { get; }

        // Metodo Override con restituzione del messaggio di errore
        public override string GetMessage() => this.Message;

        // Metodo Override per restituire l'elenco errori.
        public override IReadOnlyCollection<CError> GetErrors() => Errors;
    }

    /// <summary>
    /// 
    /// Classi di fallimento generiche con dati allegati <see cref="CResult">CResult</see> generica
    /// 
    /// Represents an error result with a generic data type.
    /// </summary>
    /// <typeparam name="T">The type of the data associated with the error result.</typeparam>
    public class CErrorResult<T> : CResult<T>, IErrorResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CErrorResult{T}"/> class with the specified message.
        /// </summary>
        /// <param name="message">The error message.</param>
        public CErrorResult(string message) : this(message, Array.Empty<CError>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CErrorResult{T}"/> class with the specified message and data.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="data">The data associated with the error result.</param>
        public CErrorResult(string message, T data) : this(message, Array.Empty<CError>(), data)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CErrorResult{T}"/> class with the specified message and errors.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="errors">The collection of errors associated with the error result.</param>
        public CErrorResult(string message, IReadOnlyCollection<CError> errors) : base(default)
        {
            // Data keeps the default passed to the base constructor; for CErrorResult<bool> it is
            // false.
            Message = message;
            Success = false;
            Errors = errors ?? Array.Empty<CError>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CErrorResult{T}"/> class with the specified message, errors, and data.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="errors">The collection of errors associated with the error result.</param>
        /// <param name="data">The data associated with the error result.</param>
        public CErrorResult(string message, IReadOnlyCollection<CError> errors, T data) : base(default)
        {
            Message = message;
            Success = false;
            // A null collection is replaced by an empty one here as well, so GetErrors never
            // returns null.
            Errors = errors ?? Array.Empty<CError>();
            // Overwrites the default set by the base constructor, so a failure can still carry
            // data.
            Data = data;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets the collection of errors associated with the error result.
        /// </summary>
        public IReadOnlyCollection<CError> Errors { get; }

        /// <summary>
        /// Returns the error message.
        /// </summary>
        public override string GetMessage() => this.Message;

        /// <summary>
        /// Returns the collection of errors associated with the error result.
        /// </summary>
        public override IReadOnlyCollection<CError> GetErrors() => Errors;
    }
}
