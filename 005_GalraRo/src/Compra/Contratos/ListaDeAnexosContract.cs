using System;
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Compra.Contratos
{
	public class ListaDeAnexosContract 
	{
        public int Oid { get; set; }
        /// <summary>
        /// Nome do arquivo na listagem.
        /// </summary>
        public string NomeArquivo { get; set; }

        /// <summary>
        /// Data de atualização do arquivo para exibição.
        /// </summary>
        public DateTime AtualizadoEm { get; set; }
	}
}
