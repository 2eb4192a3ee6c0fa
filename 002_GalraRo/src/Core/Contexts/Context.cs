/*
 * Keeps one Context per managed thread in a static dictionary keyed by the thread id. Add creates
 * or returns the calling thread's entry, Current looks it up and RemoveCurrent drops it, so a
 * caller registers at the start of a unit of work and removes it at the end. Each context carries
 * a credential, keyed data, parameters, and lists of error and warning messages. Domain code
 * appends to those lists and then calls ThrowDomainExceptionsIfExists, which folds them into one
 * DomainLayerException.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace GalraRo.Core.Contexts
{
    /// <summary>
    /// El contexto al igual que la ejecución de invocación de métodos es por Thread. 
    /// </summary>
    public class Context
    {
        private Dictionary<string, object> _parameters;

        public IList<string> ErrorMessages { get; set; } = new List<string>();
        public IList<string> WarnMessages { get; set; } = new List<string>();

        /// <summary>
        /// Shared by all threads and created lazily by Add, so until the first Add, Current returns
        /// null and RemoveCurrent does nothing.
        /// </summary>
        private static Dictionary<int, Context> _contexts;

        private Context(UserCredential userCredential, int sessionId)
        {
            SessionId = sessionId;
            UserCredential = userCredential;
        } 

        public Dictionary<string, object> Data { get; set; }
        public bool IsInJobContext { get; set; }
        public int SessionId { get; set; }
        public ITransformBuilder TransformBuilder { get; set; }
        public UserCredential UserCredential { get; set; }
        
        public void AddData(string name, object value)
        {
            // Data is created on first use, and an existing name keeps its first value, so a
            // repeated AddData with that name is ignored.
            Data = Data ?? new Dictionary<string, object>();
            if (Data.ContainsKey(name))
            {
                return;
            }

            Data.Add(name, value);
        }

        public T GetData<T>(string name)
        {
            if (Data == null || !Data.ContainsKey(name))
            {
                return default(T);
            }

            // A missing Data or name yields default(T), such as 0 for int; a stored value of
            // another type makes the cast throw InvalidCastException.
            return (T) Data[name];
        }

        public void ThrowDomainExceptionsIfExists(Object domainData)
        {
            if (!ErrorMessages.Any() && !WarnMessages.Any())
            {
                return;
            }

            var errorSb = new StringBuilder();
            var warnSb = new StringBuilder();

            if (ErrorMessages.Any())
            {
                foreach (var message in ErrorMessages)
                {
                    errorSb.AppendLine(message);
                }
            }

            if (WarnMessages.Any())
            {
                foreach (var message in WarnMessages)
                {
                    warnSb.AppendLine(message);
                }
            }

            // Errors take precedence: with one error and one warning, the message text holds only
            // the error, while warnings alone supply the text.
            var strErrorMessage = errorSb.Length > 0 ? errorSb.ToString() : warnSb.Length > 0 ? warnSb.ToString() : null;

            if (string.IsNullOrEmpty(strErrorMessage))
            {
                return;
            }

            // Trims the line break AppendLine left after the last message, so "A\r\nB\r\n" becomes
            // "A\r\nB".
            if (strErrorMessage.Substring(strErrorMessage.Length - 2, 2) == "\r\n")
            {
                strErrorMessage = strErrorMessage.Substring(0, strErrorMessage.Length - 2);
            }
             
            // Level reports whether any error exists, while both untrimmed texts travel on the
            // exception for callers that need them separately.
            throw new DomainLayerException(strErrorMessage, domainData){
                Level = errorSb.Length > 0 ? ErrorLevel.Error : ErrorLevel.Warn,
                ErrorMessage = errorSb.ToString(),
                WarnMessage = warnSb.ToString()
            };
        }

        public static Int32 ContextId
        {
            // The thread id is the key, so code that continues on another thread sees that
            // thread's context or none.
            get { return Thread.CurrentThread.ManagedThreadId; }
        }

        public static Context Add(UserCredential userCredential)
        {
            if (_contexts == null)
            {
                _contexts = new Dictionary<int, Context>();
            }

            // The lock covers Add, RemoveCurrent and Current.
            lock (_contexts)
            {
                // A repeated Add on the same thread returns the existing context, and the new
                // credential is not applied.
                if (_contexts.ContainsKey(ContextId))
                {
                    return _contexts[ContextId];
                }

                var context = new Context(userCredential, ContextId);

                _contexts.Add(ContextId, context);

                return context;
            }
        }

        public void AddParameter(string paramater, object value)
        {
            if (_parameters == null)
            {
                _parameters = new Dictionary<string, object>();
            }

            // Unlike AddData, a duplicate name makes Dictionary.Add throw ArgumentException.
            _parameters.Add(paramater, value);
        }

        public T GetParameterValue<T>(string parameter)
        {
            var value = GetParameterValue(parameter);

            if (value == null)
            {
                return default(T);
            }

            // Convert.ChangeType turns a stored string "5" into int 5 and throws when the value
            // cannot be converted.
            return (T) Convert.ChangeType(value, typeof (T));
        }

        public object GetParameterValue(string parameter)
        {
            if (_parameters == null || _parameters.Count == 0 || !_parameters.ContainsKey(parameter))
            {
                return null;
            }

            return _parameters[parameter];
        }

        public static void RemoveCurrent()
        {
            if (_contexts == null)
            {
                return;
            }

            lock (_contexts)
            {
                if (_contexts == null || !_contexts.ContainsKey(ContextId))
                {
                    return;
                }

                _contexts.Remove(ContextId);
            }
        }

        public static Context Current
        {
            get 
            {
                Context context = null;

                if (_contexts != null)
                {
                    lock (_contexts)
                    {
                        if (_contexts.ContainsKey(ContextId))
                        {
                            context = _contexts[ContextId];
                        }
                    }
                }

                // Null when the calling thread has no registered context.
                return context;
            }
        }
    }
}
