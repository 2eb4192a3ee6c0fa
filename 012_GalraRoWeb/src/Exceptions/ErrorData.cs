/*
 * Holds an error's message, stack trace, URL and line and column position.
 */
namespace GalraRo.Web.Exceptions
{
    public class ErrorData
    {
        public int Col { get; set; }

        public string Error { get; set; }

        public int Line { get; set; }

        public string Stack { get; set; }
        
        public string Url { get; set; }
    }
}
