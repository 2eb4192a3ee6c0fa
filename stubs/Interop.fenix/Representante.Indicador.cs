// Stand-in for the saving of fenix.Representante, the Fenix COM library's indicator: a person of CLIENTE_R registered as an indicator, with its addresses.
using System;
using System.Collections.Generic;

namespace fenix
{
    public partial class Representante
    {
        public string cIdentificador { get; set; }
        public string cTipoPessoa { get; set; }
        public string cNome { get; set; }
        public string cRazaoSocial { get; set; }
        public string cEmail { get; set; }
        public string cEmailNfe { get; set; }
        public DateTime? dDataNascimento { get; set; }
        public string cTelefone { get; set; }
        public string cCelular { get; set; }
        public int nOidClassificacaoFornecedor { get; set; }
        public string cProfissao { get; set; }
        public string cTipoNumeroRegistroProfissional { get; set; }
        public string cNumeroNitPisPasep { get; set; }
        public string cVendedorRelacionado { get; set; }

        public int ObterOID() => nOid;

        private EnderecosClienteOrcamento _enderecos;

        /// <summary>The indicator's addresses (ENDERECO), kept as a customer's are; GravarAvulso stores them.</summary>
        public new EnderecosClienteOrcamento oEndereco => _enderecos ?? (_enderecos = this.Ligar(new EnderecosClienteOrcamento()));

        /// <summary>Takes the indicator of that code, with its addresses.</summary>
        public new object DefinirValor(int codigo)
        {
            base.DefinirValor(codigo);
            oEndereco.Abrir(codigo);
            return codigo;
        }

        /// <summary>
        /// Stores the indicator (true) where the customer's reads find it: the person (CLIENTE_R) under a new OID of the
        /// system's counter (CONTROLAOID) unless DefinirValor chose one, classified as indicator (2123) and under the
        /// classification given (those it has stay), its e-mail and mobile (COMUNICACAO), birth date and related seller (ADITIVO), its
        /// addresses with their classifications (ENDERECO, CLASSIFICACAO). Without a
        /// name it is refused for the user.
        /// </summary>
        public bool GravarAvulso()
        {
            if (string.IsNullOrWhiteSpace(cNome))
            {
                LogUsuario = "Informe o nome do indicador.";
                return false;
            }
            using (var banco = new GravacaoOrcamentoVenda.Banco(StringConexao))
            {
                var oid = nOid;
                if (oid == 0)
                {
                    oid = banco.NovoOid();
                    banco.Executar("insert into cliente_r (oid, nome, razaosocial, identificador) values (@p0, @p1, @p2, @p3)", oid, cNome, cRazaoSocial, cIdentificador);
                }
                else
                    banco.Executar("update cliente_r set nome = @p1, razaosocial = @p2, identificador = coalesce(@p3, identificador) where oid = @p0", oid, cNome, cRazaoSocial, cIdentificador);

                foreach (var categoria in nOidClassificacaoFornecedor > 0 ? new[] { 2123, nOidClassificacaoFornecedor } : new[] { 2123 })
                    if (banco.Valor("select 1 from classificacao where ritem = @p0 and rcategoria = @p1", oid, categoria) == null)
                        banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, @p2)", banco.NovoOid(), oid, categoria);

                banco.GravarComunicacoes(oid, new Dictionary<string, string> { ["32979"] = cEmail, ["1075"] = cCelular });

                banco.Executar("delete from aditivo where ritem = @p0 and rdefinicao in (16353, 20202)", oid);
                if (dDataNascimento.HasValue)
                    banco.Executar("insert into aditivo (oid, ritem, rdefinicao, dtvalor) values (@p0, @p1, 16353, @p2)", banco.NovoOid(), oid, dDataNascimento.Value);
                if (!string.IsNullOrEmpty(cVendedorRelacionado))
                    banco.Executar("insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p0, @p1, 20202, @p2)", banco.NovoOid(), oid, cVendedorRelacionado);

                oEndereco.Gravar(banco, oid);
                banco.Confirmar();
                DefinirValor(oid);
            }
            return true;
        }
    }
}
