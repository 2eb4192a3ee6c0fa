/*
 * Identifies one FenixWrapper process by application session and optional suffix, and converts it
 * to and from the text form used in process arguments and pipe names.
 */
using GalraRo.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Security;
using System;
using System.Linq;

namespace GalraRo.Integracao.Fenix
{
    public class FenixWrapperId
    {
        public FenixWrapperId(int sessaoAplicativo, string suffix = null, bool encerrarNoFimDaRequisicao = false)
        {
            SessaoAplicativo = sessaoAplicativo;
            Suffix = suffix;
            EncerrarNoFimDaRequisicao = encerrarNoFimDaRequisicao;
        }

        public int SessaoAplicativo { get; set; }
        public string Suffix { get; set; }

        public bool EncerrarNoFimDaRequisicao { get; set; }

        /// <summary>
        /// Example: session 42 with suffix "abc" gives "42_abc"; with a null or empty suffix it
        /// gives "42".
        /// </summary>
        public override string ToString() =>
            SessaoAplicativo.ToString() + (string.IsNullOrEmpty(Suffix) ? string.Empty : "_" + Suffix);

        public override bool Equals(object obj)
        {
            // Null and empty suffixes count as equal, so a session 42 with suffix "" matches one
            // with a null suffix.
            Func<bool> wrapperWithSuffixesAreEqual = () =>
                (String.IsNullOrEmpty(Suffix) && String.IsNullOrEmpty((obj as FenixWrapperId).Suffix)) ||
                Suffix == (obj as FenixWrapperId).Suffix;

            return
                obj is null == false &&
                (obj is FenixWrapperId && (obj as FenixWrapperId).SessaoAplicativo == SessaoAplicativo &&
                    wrapperWithSuffixesAreEqual());
        }

        public static FenixWrapperId Parse(string id)
        {
            // Splits on underscore: "42_abc" gives 42 and "abc", and "42" gives a null suffix.
            // Text after a second underscore is dropped, and a non-numeric session fails
            // Convert.ToInt32.
            var splitted = id.Split('_');
            var sessaoAplicativo = splitted[0].Pipe(Convert.ToInt32);
            var suffix = splitted.Count() == 1 ? null : splitted[1];

            return new FenixWrapperId(sessaoAplicativo, suffix);
        }

        /// <summary>
        /// True for the REST system, or when no user session is known (no current user, or IdSessao
        /// 0).
        /// </summary>
        public static bool UsarIdRequisicaoNoFenixWrapperId() =>
            (FenixConfig.Sistema == "REST" ||
             (UsuarioLogado.Current?.IdSessao ?? 0) == 0);

        /// <summary>
        /// In that case the id gets the request id as suffix and is flagged with
        /// EncerrarNoFimDaRequisicao, giving each request its own id; otherwise the id is the user
        /// session alone.
        /// </summary>
        public static FenixWrapperId GetForCurrentUser() =>
            new FenixWrapperId(
                UsuarioLogado.Current?.IdSessao ?? 0,
                UsarIdRequisicaoNoFenixWrapperId() ? UsuarioLogado.RequestId : null,
                UsarIdRequisicaoNoFenixWrapperId()
            );

    }
}
