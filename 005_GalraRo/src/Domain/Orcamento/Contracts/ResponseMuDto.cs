/*
 * Generic response envelope: HasError and Error report a failure, Data holds a payload of type T,
 * and three strings keep the API call text and the returned JSON.
 */
namespace GalraRo.Domain.Orcamento.Contracts
{
    public class ResponseMuDto<T>
    {
        public bool HasError { get; set; }

        public Error Error { get; set; }

        public T Data { get; set; }

        public string StringChamadaApi { get; set; }

        public string JsonRetornoApi { get; set; }

        public string Json { get; set; }

    }

    /// <summary>
    /// Carries only a message meant for the user.
    /// </summary>
    public class Error
    {
        public string UserMessage { get; set; }

    }
}
