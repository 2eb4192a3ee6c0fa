namespace GalraRo.Core.Logging
{
    /// <summary>
    /// One formatted log message waiting in the queue for its file.
    /// </summary>
    public class LogData
    {
        public string Message { get; set; }
        public bool IsJobLog { get; set; }
        public string FilePath { get; set; }
    }
}
