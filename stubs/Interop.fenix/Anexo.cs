// Stand-in for fenix.Anexo, the Fenix system's attachment class: writes an attachment's file (ANEXO_R, ITEMEXTERNO_R), by its OID or an item's by extension, into a folder.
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

        /// <summary>Writes the item's newest attachment whose file has the extension given into the folder (as Obter) and gives its path; empty when it has none.</summary>
        public string ObterPeloItem(int oidItem, string extensao, string pasta)
        {
            var oid = BancoFenix.Valor(StringConexao, "select an.oid from anexo_r an join itemexterno_r it on it.oid = an.ranexo " +
                                                      "where an.ritem = @p0 and lower(it.codigo) like '%.' || lower(@p1) order by an.oid desc limit 1", oidItem, extensao);
            return oid == null ? "" : Obter(Convert.ToInt32(oid), pasta);
        }
    }
}
