/*
 * Collects errors raised while expressions are built, set and evaluated, in one process-wide list
 * held by a private instance made in the static constructor. Each setter method appends to the
 * end, so entries keep their arrival order. Nothing is removed until ResetErrors is called.
 * HasErrors, Errors and ToStr all read the same list, so a check reflects every error since the
 * last reset, not just the latest operation.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZaldeDex.Sources.FileList
{
    // Обёртка для ошибок.
    // ВАЖНО! Все ошибки кумулируются, очищение - лишь принудительное.
    public class ErrorManager
    {
        /// <summary>
        /// One recorded error: its text, the expression that raised it (may be null) and the stage
        /// it came from.
        /// </summary>
        public class Error
        {
            public string message;
            public IExpression source;
            public ErrorType type;

            internal Error(string message, IExpression source, ErrorType type)
            {
                this.message = message;
                this.source = source;
                this.type = type;
            }
        }

        public enum ErrorType { Eval, Set, Parse }

        private static ErrorManager defaultErrInstance;

        private LinkedList<Error> errors;
        private ErrorManager() { errors = new LinkedList<Error>(); }
        
        static ErrorManager()
        {
            if (defaultErrInstance == null)
                defaultErrInstance = new ErrorManager();
        }

        // Это очищение нужно вызывать в местах, где обработка ошибок не нужна или
        // нужна отдельная порция ошибок.
        internal static void ResetErrors() { defaultErrInstance.errors.Clear(); }

        internal static void SetError(string message, IExpression source, ErrorType type)
        {
            defaultErrInstance.errors.AddLast(new Error(message, source, type));
        }

        internal static void SetParseError(string message, IExpression source, string codeString)
        {
            // Prefixes the message with the offending code text; e.g. code x and message m give:
            // Error in code: 'x', Message: m.
            defaultErrInstance.errors.AddLast(
                new Error(string.Format("Error in code: '{0}', Message: {1}", codeString, message), source, ErrorType.Parse)
                );
        }

        public static bool HasErrors { get { return defaultErrInstance.errors.Count > 0; } }
        
        /// <summary>
        /// Exposes the live list, not a copy; adding errors while a caller enumerates it makes that
        /// enumeration throw.
        /// </summary>
        public static LinkedList<Error> Errors { get { return defaultErrInstance.errors; } }

        public static string ToStr()
        {
            StringBuilder str = new StringBuilder(Errors.Count);

            if (defaultErrInstance != null)
            {
                foreach (var error in Errors)
                {
                    // Writes one line per error, e.g. Eval - src:NOT - "Argument1 invalid value!";
                    // a null source prints unknown instead of a keyword.
                    str.AppendLine(
                        string.Format("{0} - src:{1} - \"{2}\"",
                            error.type,
                            error.source != null ? error.source.KeyWord.ToString() : "unknown",
                            error.message
                        )
                    );
                }
            }
            return str.ToString();
        }
    }

}
