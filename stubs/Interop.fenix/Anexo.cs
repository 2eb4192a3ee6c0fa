// Stand-in for fenix.Anexo, the Fenix system's attachment class: writes an attachment's file (ANEXO_R, ITEMEXTERNO_R) into a folder.
using System;
using System.IO;

namespace fenix
{
    public class Anexo : ClasseNegocio
    {
        /// <summary>
        /// Writes the file of the attachment (its ITEMEXTERNO_R name, its content kept there in base 64) into the folder
        /// and gives its path; empty when the attachment has no file.
        /// </summary>
        public string Obter(int oidAnexo, string pasta)
        {
            var linhas = BancoFenix.Ler(StringConexao, "select it.codigo, it.dadotexto from anexo_r an join itemexterno_r it on it.oid = an.ranexo " +
                                                       "where an.oid = @p0 and it.dadotexto is not null", oidAnexo);
            if (linhas.Count == 0)
                return "";
            var caminho = Path.Combine(pasta, Path.GetFileName((string)linhas[0]["codigo"]));
            File.WriteAllBytes(caminho, Convert.FromBase64String((string)linhas[0]["dadotexto"]));
            return caminho;
        }
    }
}
