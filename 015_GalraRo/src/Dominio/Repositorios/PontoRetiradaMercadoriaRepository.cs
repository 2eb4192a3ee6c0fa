/*
 * Builds the delivery address for a pickup point. Street, district, number, postal code, city and
 * state come from the pickup point and its city and province. Email, phone and mobile come from
 * the customer's communication records. The raw SQL row is mapped by column alias onto
 * DadosEnderecoEntregaIntegracaoCargaContract.
 */
using System.Linq.Expressions;
using NHibernate;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.Data.SqlClient;
using GalraRo.Comum.Contratos;

namespace GalraRo.Dominio.Repositorios
{
	public class PontoRetiradaMercadoriaRepository : RepositoryBase<PontoRetiradaMercadoria>, IPontoRetiradaMercadoriaRepository
	{
		public DadosEnderecoEntregaIntegracaoCargaContract ObterEnderecoEntregaPontoRetirada(int idPontoRetirada, int oidCliente)
		{
			// The left joins keep the pickup point even without a city or province, leaving those
			// fields null. Each contact subquery takes one value of its RTIPO code for the
			// customer and is null when none exists.
			var sql = @"
            SELECT PR.LOGRADOURO RuaEntregaCliente, PR.BAIRRO BairroEntregaCliente, PR.Id OidEnderecoEntrega, PR.NUMERO NumeroEntregaCliente, M.NOME CidadeEntregaCliente,
	            P.SIGLA UFEntregaCliente, PR.CEP CepEntregaCliente, 
	            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = 1073 AND RITEM = :oidCliente) AS EmailCliente,
	            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = 1071 AND RITEM = :oidCliente) AS TelefoneCliente,
	            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = 1075 AND RITEM = :oidCliente) AS CelularCliente
            FROM 
	            PONTORETIRADAMERCADORIA PR (NOLOCK)
	            LEFT JOIN CIDADE_R M (NOLOCK) ON M.OID = PR.OidCidade
	            LEFT JOIN PROVINCIA_R P (NOLOCK) ON P.OID = M.RPROVINCIA
            WHERE
	            PR.ID = :idPontoRetirada";

			var query = Session.CreateSQLQuery(sql);
			query.SetInt64("oidCliente", oidCliente);
			query.SetInt64("idPontoRetirada", idPontoRetirada);
			// AliasToBean matches each column alias to a contract property by name, so renaming a
			// property means renaming its alias.
			query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(DadosEnderecoEntregaIntegracaoCargaContract)));
			return query.UniqueResult<DadosEnderecoEntregaIntegracaoCargaContract>();
		}
	}
}
