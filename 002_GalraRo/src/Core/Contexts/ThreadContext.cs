using GalraRo.Core.Security.Credentials;

namespace GalraRo.Core.Contexts
{
    /// <summary>
    /// The context of the current thread (see Context), created on first use, and the time spent
    /// in calls to the Fenix components during the current service call.
    /// </summary>
    public static class ThreadContext
    {
        private const string TempoInvokeContext = "ThreadContext.TempoInvokeContext";
        private const string TempoInvokeContext2 = "ThreadContext.TempoInvokeContext2.";

        public static Context Current => Context.Current ?? Context.Add(null);

        /// <summary>
        /// Puts the credential on the thread's context, in place of one it had.
        /// </summary>
        public static void AddUserCredential(UserCredential userCredential) =>
            Context.Add(userCredential).UserCredential = userCredential;

        public static void RemoveCurrent() => Context.RemoveCurrent();

        public static void AddInvokeContextTime(this Context context, long milliseconds) =>
            Somar(context, TempoInvokeContext, milliseconds);

        public static long? GetInvokeContextTime(this Context context) =>
            context.GetData<long?>(TempoInvokeContext);

        /// <summary>
        /// Time of the calls through FenixWrapper, kept apart per kind ("A" without the
        /// connection, "B" the connection).
        /// </summary>
        public static void AddInvokeContext2Time(this Context context, long milliseconds, string tipo) =>
            Somar(context, TempoInvokeContext2 + tipo, milliseconds);

        public static long? GetInvokeContext2Time(this Context context, string tipo, string localizacaoEmChamada) =>
            context.GetData<long?>(TempoInvokeContext2 + tipo);

        public static void ClearInvokeContext2Time(this Context context, string tipo, string localizacaoEmChamada) =>
            context.Data?.Remove(TempoInvokeContext2 + tipo);

        private static void Somar(Context context, string chave, long milliseconds)
        {
            context.Data = context.Data ?? new System.Collections.Generic.Dictionary<string, object>();
            context.Data[chave] = (context.GetData<long?>(chave) ?? 0) + milliseconds;
        }
    }
}
