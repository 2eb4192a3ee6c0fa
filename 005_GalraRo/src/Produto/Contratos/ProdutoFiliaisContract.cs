using GalraRo.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using GalraRo.Core.Reflection;
using GalraRo.Produto.Contratos.Estoque;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Contrato para o controle de estoque de filiais
    /// </summary>
    [Serializable]
    public class ProdutoFiliaisContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Código na Tabela ProdutoFiliaisContract
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Código na Tabela ProdutoFiliaisContract
        /// </summary>
        public string CodigoProduto { get; set; }

        /// <summary>
        /// Descrição Longa na Tabela ProdutoFiliaisContract
        /// </summary>
        [Map("DescricaoLonga")]
        public string Descricao { get; set; }

        /// <summary>
        /// Estoques por filial
        /// </summary>
        public IList<EstoqueFilialBasicoContract> Estoques { get; set; }

    }

    
}
