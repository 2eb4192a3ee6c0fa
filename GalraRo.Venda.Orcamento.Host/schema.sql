-- The tables, columns and database functions that the program's given SQL reads and that no mapping makes, in
-- PostgreSQL, in the current schema. "GalraRo.Venda.Orcamento.Host.exe criarbanco" runs it right after NHibernate's
-- SchemaExport of the mappings (Program.CriarBanco), so it makes its own tables anew as SchemaExport does; run again,
-- it gives the same database. Names and columns are the ones the given SQL uses, types follow how it uses them.
-- Given SQL names some of them with SQL Server's default schema (dbo.SESSAOAPLICATIVO_R, dbo.valida_ean ...): that
-- is the current schema here.
-- A name ending in _R is read as its table together with the rows above it that share its OID: ITEM (CODIGO, NOME,
-- RESCOPO, CRIADOEM ...), DOCDEORIGEM for the accounts, CATEGORIA_R for the document types. The program writes
-- those parts through their mappings and reads them back through the _R name (VendaRepository lowers an account's
-- VALORNAMOEDA1 in DOCDEORIGEM, marks it EXCLUIDO in ITEM and reads both through CONTAARECEBER_R), so where a mapping
-- makes the table, the _R name is a view of it; where none does, it is a table. Likewise CATEGORIA, CIDADE and
-- PROVINCIA are views of the mapped CATEGORIA_R, CIDADE_R and PROVINCIA_R.

SET client_min_messages = warning;

-- The foreign keys that SchemaExport draws from the mappings' references are not rules of the data (ITEM.OID
-- "references" DOCDEORIGEM_VIEW, ITEM.RESCOPO USUARIO ...): with them an ITEM row could only be written beside a
-- DOCDEORIGEM_VIEW row of its OID, so they go.
DO $$
DECLARE chave record;
BEGIN
    FOR chave IN SELECT conrelid::regclass AS tabela, conname FROM pg_constraint
                 WHERE contype = 'f' AND connamespace IN (current_schema()::regnamespace, 'web'::regnamespace) LOOP
        EXECUTE format('ALTER TABLE %s DROP CONSTRAINT %I', chave.tabela, chave.conname);
    END LOOP;
END $$;

-- Columns of mapped tables.

-- ItemMap's filter "OID > 7 AND EXCLUIDO = 0"; VendaRepository sets it to 1.
ALTER TABLE item ADD COLUMN IF NOT EXISTS excluido int NOT NULL DEFAULT 0;
-- AutorizacaoNotaDeCompraRepository: payables already authorised.
ALTER TABLE contaapagar ADD COLUMN IF NOT EXISTS autorizado int;
-- AutorizacaoNotaDeCompraRepository: the cost centre's name.
ALTER TABLE contacontabil_r ADD COLUMN IF NOT EXISTS nome varchar;
-- ORDEMDECOMPRA_R (OrdemCompraRepository, FilialRepository, FornecedorRepository).
ALTER TABLE ordemdecompra ADD COLUMN IF NOT EXISTS rfornecedor int, ADD COLUMN IF NOT EXISTS rsolicitante int,
    ADD COLUMN IF NOT EXISTS data timestamp, ADD COLUMN IF NOT EXISTS previsaofaturamento timestamp;
-- NotaFiscalEntradaRepository (OBS; NUMPED, the purchase order it came with) and AutorizacaoNotaDeCompraRepository
-- (the purchase order's number).
ALTER TABLE nfentracad ADD COLUMN IF NOT EXISTS obs varchar, ADD COLUMN IF NOT EXISTS numped int,
    ADD COLUMN IF NOT EXISTS ordemdecompra varchar;
-- NotaFiscalEntradaRepository.ListarNotaFiscalDevolucaoPedido reads ATUALIZ as a decimal
-- (NotaFiscalDevolucaoPedidoContract.Confirmada): a number, as in SQL Server, where SchemaExport makes a boolean of the
-- mapping's bool (the mapping writes it through the stand-in's bit-to-number cast, tsql-functions.sql).
ALTER TABLE nfentracad ALTER COLUMN atualiz TYPE numeric USING atualiz::int;
-- ItemPedidoMap's ItemFoiFaturado and NotaFiscalEntradaRepository: the returned item; ProdutoRepository: its tax.
ALTER TABLE itnfentcad ADD COLUMN IF NOT EXISTS itemdev varchar, ADD COLUMN IF NOT EXISTS valsubstri numeric;
-- ItemNotaFiscalEntradaMap's filter on the purchase order items.
ALTER TABLE itemforcad ADD COLUMN IF NOT EXISTS numeropedido int;
-- EstoqueProdutoFilialRepository.ObterEstoqueECommerce.
ALTER TABLE itemfilest ADD COLUMN IF NOT EXISTS quantmostruario float8,
    ADD COLUMN IF NOT EXISTS dataultimaatualizacaoestoque timestamp;
-- EstoqueProdutoFilialRepository.ObterEstoqueIntegracao reads the branch's stock less the depot's as a decimal
-- (UniqueResult<decimal>): numbers, as in SQL Server, where SchemaExport makes double precision of the mappings' double.
ALTER TABLE itemfilest ALTER COLUMN quant TYPE numeric;
ALTER TABLE itemdepest ALTER COLUMN quant TYPE numeric;
-- PedidoRepository.ListarPedidosEmAberto reads VALPED into PedidoEmAbertoContract.Valor, a decimal: a number, as in SQL
-- Server (where the order's SQL elsewhere casts it to float), where SchemaExport makes double precision of the mapping's double.
ALTER TABLE pediclicad ALTER COLUMN valped TYPE numeric;
-- ProdutoRepository.ObterListaCodigoEanProduto orders the references by ID.
ALTER TABLE prodrefcad ADD COLUMN IF NOT EXISTS id int;
-- ExpedicaoRepository.VerificarParaExclusaoRegistroEntregaVtexCook.
ALTER TABLE produtocad ADD COLUMN IF NOT EXISTS ordemservico int;
-- ProdutoMap's TextoTecnico (joined PRODGESCAD) and ServicoMap's description (CADTEXTCAD).
ALTER TABLE prodgescad ADD COLUMN IF NOT EXISTS texto01 varchar, ADD COLUMN IF NOT EXISTS texto02 varchar,
    ADD COLUMN IF NOT EXISTS texto03 varchar, ADD COLUMN IF NOT EXISTS texto04 varchar,
    ADD COLUMN IF NOT EXISTS texto05 varchar, ADD COLUMN IF NOT EXISTS texto06 varchar,
    ADD COLUMN IF NOT EXISTS texto07 varchar, ADD COLUMN IF NOT EXISTS texto08 varchar,
    ADD COLUMN IF NOT EXISTS texto09 varchar, ADD COLUMN IF NOT EXISTS texto10 varchar;
ALTER TABLE cadtextcad ADD COLUMN IF NOT EXISTS desctext2 varchar, ADD COLUMN IF NOT EXISTS desctext3 varchar,
    ADD COLUMN IF NOT EXISTS desctext4 varchar, ADD COLUMN IF NOT EXISTS desctext5 varchar;
-- PedidoRepository: the loads for the route planner and the loads to export.
ALTER TABLE itemclicomplemento ADD COLUMN IF NOT EXISTS idpontoretirada int, ADD COLUMN IF NOT EXISTS oidmodentrega int;
ALTER TABLE itemfaturado ADD COLUMN IF NOT EXISTS numord int;
ALTER TABLE tabrotecad ADD COLUMN IF NOT EXISTS filialtransbordo varchar;
-- NotaFiscalSaidaRepository.ObterNotasPedidoECommerce.
ALTER TABLE complementonfsaida ADD COLUMN IF NOT EXISTS dhemissao timestamp;
ALTER TABLE dadosnotanfe ADD COLUMN IF NOT EXISTS demi timestamp;
ALTER TABLE tabtranfat ADD COLUMN IF NOT EXISTS enviacodigorastreio int;
-- NotaFiscalSaidaRepository.ObterNotasRoteirizadasAutorizadasPelaSefaz: an invoice of a 9xx kind under a special regime
-- (ISNULL(C.RegimeEspecial,0) = 0 lists the others).
ALTER TABLE complementonfsaida ADD COLUMN IF NOT EXISTS regimeespecial int;
-- Mapped columns that the given SQL reads or fills as another type: EstoqueProdutoFilialRepository.VerificaProdutoControlaLote
-- reads MIN(CONTROLEVALIDADE) as a decimal; ListarProdutosQuery.GravarHistorico keeps a search's filters (JSON) in FILTRO.
ALTER TABLE itemfilest ALTER COLUMN controlevalidade TYPE numeric;
ALTER TABLE web.historicopesquisa ALTER COLUMN filtro TYPE text;
-- ProdutoRepository.ConsultarMovimentacoesEstoque reads an item's price (for an incoming item with its IPI less its
-- discount, per unit) into MovimentacaoEstoqueContract.ValUnit, a decimal: numbers, as that SQL reads them, where SchemaExport
-- makes double precision of the mappings' double.
ALTER TABLE itnfsaicad ALTER COLUMN preco TYPE numeric;
ALTER TABLE itnfentcad ALTER COLUMN preco TYPE numeric, ALTER COLUMN valoripi TYPE numeric, ALTER COLUMN valdesc TYPE numeric;
-- PedidoRepository.ObterCargasAguardandoRoteirizacao reads an item's invoicing type and its products' quantity, price,
-- volume and gross weight into decimals (CargasAguardandoRoteirizacaoContract.FaturamentoDireto,
-- ProdutoPedidoCargaIntegracaoContract); NotaFiscalEntradaRepository.ListarNotaComIntegracao a note's value into
-- NotaFiscalEntradaIntegracaoContract.ValorTotal, a decimal: numbers.
ALTER TABLE itemclicad ALTER COLUMN faturamentodireto TYPE numeric, ALTER COLUMN quant TYPE numeric, ALTER COLUMN preco TYPE numeric;
ALTER TABLE complementoproduto ALTER COLUMN volume TYPE numeric, ALTER COLUMN pesobruto TYPE numeric;
ALTER TABLE nfentracad ALTER COLUMN valcontab TYPE numeric;
-- ItemNotaFiscalSaidaRepository.UltimasComprasProduto reads the branch's stock less its reservations
-- (UltimaCompraContract.QuantidadeEstoque) and RelacionaNotaCreditoOrcamentoRepository the order's largest discount
-- (UniqueResult<decimal>) as decimals: numbers.
ALTER TABLE itemfilest ALTER COLUMN qtdereserv TYPE numeric;
ALTER TABLE relacionanotacreditoorcamento ALTER COLUMN descmaximo TYPE numeric;
-- ITEMFILEST.ID and ITEMDEPEST.ID are the database's (EstoqueProdutoFilialMap and EstoqueProdutoDepositoMap read them
-- back and never write them); EstoqueProdutoFilialRepository.AtualizarEstoque inserts a row with its product and branch
-- alone and then adds to its quantities: they start at 0, as do the NOT NULL columns that insert leaves out.
ALTER TABLE itemfilest ALTER COLUMN id ADD GENERATED BY DEFAULT AS IDENTITY, ALTER COLUMN quant SET DEFAULT 0,
    ALTER COLUMN qtdereserv SET DEFAULT 0, ALTER COLUMN qtdetransito SET DEFAULT 0, ALTER COLUMN qtultrec SET DEFAULT 0,
    ALTER COLUMN qtmincompr SET DEFAULT 0;
ALTER TABLE itemdepest ALTER COLUMN id ADD GENERATED BY DEFAULT AS IDENTITY;

-- Views of mapped tables.

-- _ObterParametro (ObterParametroUseCase.Obter, ParametroRepository): the parameter's category.
DROP VIEW IF EXISTS categoria;
CREATE VIEW categoria AS SELECT * FROM categoria_r;

-- ProdutoRepository.ConsultarMovimentacoesEstoque: the branch's state.
DROP VIEW IF EXISTS cidade;
CREATE VIEW cidade AS SELECT * FROM cidade_r;
DROP VIEW IF EXISTS provincia;
CREATE VIEW provincia AS SELECT * FROM provincia_r;

-- UsuarioRepository: an application session is open while its TERMINO is null.
DROP VIEW IF EXISTS sessaoaplicativo_r;
CREATE VIEW sessaoaplicativo_r AS SELECT * FROM sessaoaplicativo;

-- PedidoRepository, PontoRetiradaMercadoriaRepository: addresses and e-mail/phone of a customer.
DROP VIEW IF EXISTS endereco_r;
CREATE VIEW endereco_r AS SELECT * FROM endereco;
DROP VIEW IF EXISTS comunicacao_r;
CREATE VIEW comunicacao_r AS SELECT * FROM comunicacao;

-- UsuarioRepository.ObterDadosFilialPorTokenUsuario: "web.TokenUsuario" unquoted (the mapping quotes it).
DROP VIEW IF EXISTS web.tokenusuario;
CREATE VIEW web.tokenusuario AS SELECT * FROM web."TokenUsuario";

-- Customers, suppliers and branches (ItemRepository, OrdemCompraRepository, ContaPagarRepository, PedidoRepository,
-- NotaFiscalEntradaRepository, AutorizacaoNotaDeCompraRepository; ClienteMap's and FilialOrcamentoMap's formulas).
DROP VIEW IF EXISTS pessoa_r;
CREATE VIEW pessoa_r AS
    SELECT p.oid, p.identificador, p.razaosocial, i.nome, i.rescopo
    FROM pessoa p LEFT JOIN item i ON i.oid = p.oid;

DROP VIEW IF EXISTS usuario_r;
CREATE VIEW usuario_r AS
    SELECT u.oid, u.rescopo, i.nome
    FROM usuario u LEFT JOIN item i ON i.oid = u.oid;

-- Purchase orders (OrdemCompraRepository, FilialRepository, FornecedorRepository, AutorizacaoNotaDeCompraRepository).
DROP VIEW IF EXISTS ordemdecompra_r;
CREATE VIEW ordemdecompra_r AS
    SELECT o.oid, o.rsituacao, o.rfilial, o.rfornecedor, o.rsolicitante, o.data, o.previsaofaturamento, i.nome,
           i.observacao
    FROM ordemdecompra o LEFT JOIN item i ON i.oid = o.oid;

-- Financial documents, accounts and acts (ContaPagarRepository, AutorizacaoNotaDeCompraRepository,
-- ClienteRepository's settled documents, VendaRepository, EncargoRepository).
DROP VIEW IF EXISTS docdeorigem_r;
CREATE VIEW docdeorigem_r AS
    SELECT d.oid, d.rtpo, d.rsituacao, d.rtipo, d.rdestinatario, d.remitente, d.valornamoeda1, d.chegada, d.emissao,
           d.serie, i.codigo, i.cid, i.criadoem, i.atualizadoem
    FROM docdeorigem d LEFT JOIN item i ON i.oid = d.oid;

DROP VIEW IF EXISTS contaapagar_r;
CREATE VIEW contaapagar_r AS
    SELECT c.oid, c.rdocdeorigem, c.vencimento, c.pagamento, c.situacaoprevisao, c.rgrupodebordero, c.autorizado,
           d.rsituacao, d.rtipo, d.rdestinatario, d.remitente, d.valornamoeda1, i.codigo, i.criadoem, i.atualizadoem
    FROM contaapagar c LEFT JOIN docdeorigem d ON d.oid = c.oid LEFT JOIN item i ON i.oid = c.oid;

DROP VIEW IF EXISTS contaareceber_r;
CREATE VIEW contaareceber_r AS
    SELECT c.oid, c.rdocdeorigem, c.vencimento, c.pagamento, c.situacaoprevisao, c.creditoacumulado, d.rsituacao,
           d.rtipo, d.rdestinatario, d.valornamoeda1, d.emissao, i.codigo, i.nome
    FROM contaareceber c LEFT JOIN docdeorigem d ON d.oid = c.oid LEFT JOIN item i ON i.oid = c.oid;

DROP VIEW IF EXISTS atofinanceiro_r;
CREATE VIEW atofinanceiro_r AS
    SELECT a.oid, a.rtipo, a.restorno, a.rdocdevolucao, a.data, i.criadopor, i.rescopo
    FROM atofinanceiro a LEFT JOIN item i ON i.oid = a.oid;

DROP VIEW IF EXISTS tipodedocumento_r;
CREATE VIEW tipodedocumento_r AS
    SELECT t.oid, t.rtratamento, c.rsuper
    FROM tipodedocumento t LEFT JOIN categoria_r c ON c.oid = t.oid;

-- Tables.

-- The counters that ControlaOIDRepository.ObterNovoOID and ParametCadRepository.ObterNovoNumeroOrdem increase and
-- read back, one row each. OIDs up to 100000 are the system's (the mappings' "OID > 100000" filters), order numbers
-- up to 7 ("NUMORD > 0 AND NUMORD <> 7").
DROP TABLE IF EXISTS controlaoid;
CREATE TABLE controlaoid (ultimooid int);
INSERT INTO controlaoid VALUES (100000);
DROP TABLE IF EXISTS parametcad;
CREATE TABLE parametcad (numord int);
INSERT INTO parametcad VALUES (7);

-- UsuarioRepository: the renewal deadline of a web application session.
DROP TABLE IF EXISTS sessaoaplicativoativas;
CREATE TABLE sessaoaplicativoativas (codigosessaoaplicativo int, dataexpiracao timestamp);

-- UsuarioRepository and EmpresaRepository: the user's company; ContaPagarRepository, PedidoRepository and
-- AutorizacaoNotaDeCompraRepository: branches and companies.
DROP TABLE IF EXISTS empresacad;
CREATE TABLE empresacad (oid int, codigo varchar, nome varchar, razsoc varchar);
DROP TABLE IF EXISTS filial_r;
CREATE TABLE filial_r (oid int, rescopo int, identificador varchar, nome varchar, razaosocial varchar);
DROP TABLE IF EXISTS empresa_r;
CREATE TABLE empresa_r (oid int, identificador varchar, nome varchar);

-- Approval bands (OrdemCompraRepository, FilialRepository, FornecedorRepository, AutorizacaoNotaDeCompraRepository):
-- per company (RITEM) and kind (RTIPO), VALOR is a band's upper limit, VISTO and APROVACAO the sign-offs it needs.
DROP TABLE IF EXISTS alcada;
CREATE TABLE alcada (oid int, ritem int, rtipo int, valor numeric, visto int, aprovacao int);

-- A purchase order's lines, the requests they come from, their inputs and unit conversions, the people responsible
-- (OrdemCompraRepository, FilialRepository, FornecedorRepository).
DROP TABLE IF EXISTS detalheordem;
CREATE TABLE detalheordem (oid int, rordemdecompra int, rdetalhesolicitacao int, quantidade numeric,
    quantidaderecebida numeric, custo numeric);
DROP TABLE IF EXISTS detalhesolicitacao;
CREATE TABLE detalhesolicitacao (oid int, rinsumo int, runidade int, nome varchar);
DROP TABLE IF EXISTS insumo;
CREATE TABLE insumo (oid int, runidade int, codigoexterno varchar);
DROP TABLE IF EXISTS conversao;
CREATE TABLE conversao (oid int, ritem int, rbase int, rdestino int, fator numeric);
DROP TABLE IF EXISTS responsabilidade;
CREATE TABLE responsabilidade (ritem int, rpapel int, rresponsavel int);

-- OrdemCompraRepository.ObterListaDeAnexos: attachments (ANEXO_R) of an item and their files (ITEMEXTERNO_R).
DROP TABLE IF EXISTS anexo_r;
CREATE TABLE anexo_r (oid int, ritem int, ranexo int);
DROP TABLE IF EXISTS itemexterno_r;
CREATE TABLE itemexterno_r (oid int, codigo varchar, atualizadoem timestamp, dadotexto text);

-- The management entries of a document and their cost centres (ContaPagarRepository,
-- AutorizacaoNotaDeCompraRepository).
DROP TABLE IF EXISTS movimentogerencial_r;
CREATE TABLE movimentogerencial_r (oid int, rorigem int);
DROP TABLE IF EXISTS fatogerencial;
CREATE TABLE fatogerencial (oid int, rmovimentogerencial int);
DROP TABLE IF EXISTS filtroderateio;
CREATE TABLE filtroderateio (rfatogerencial int, rcontacontabil int);

-- MovimentoRepository: the name of a new accounting movement, per chart of accounts.
DROP TABLE IF EXISTS semente;
CREATE TABLE semente (semente varchar, tipo varchar, grupo int);

-- CapacidadeCargaRepository: a branch's delivery capacity per day, and the routes it is for.
DROP TABLE IF EXISTS capacidadecarga;
CREATE TABLE capacidadecarga (id int, filial varchar, data timestamp, capacidade int, encaixe int);
DROP TABLE IF EXISTS capacidadecarga_rota;
CREATE TABLE capacidadecarga_rota (rcapacidadecarga int, codrote varchar);

-- EstoqueProdutoFilialRepository.ObterEstoqueECommerce: a platform's warehouses and their branches.
DROP TABLE IF EXISTS armazem_ecommerce;
CREATE TABLE armazem_ecommerce (id int, codigo varchar, rplataforma int, desativado int, percentualestoque numeric);
DROP TABLE IF EXISTS armazem_filial_ecommerce;
CREATE TABLE armazem_filial_ecommerce (rarmazem int, rfilial int);

-- ProdutoSkuECommerceRepository.ValidarGtinEanProdutoEcommerce: the ranges of GTIN prefixes.
DROP TABLE IF EXISTS gtin_prefixo;
CREATE TABLE gtin_prefixo (prefixoinicial varchar, prefixofinal varchar);

-- ProdutoRepository: the buyer's name, the product's places in a branch, the payment forms it may be sold with.
DROP TABLE IF EXISTS compradcad;
CREATE TABLE compradcad (codcomp varchar, nome varchar);
DROP TABLE IF EXISTS produtolocalfilial;
CREATE TABLE produtolocalfilial (codpro varchar, filial varchar, clasloc varchar);
DROP TABLE IF EXISTS formadepagar_produto;
CREATE TABLE formadepagar_produto (codpro varchar, oidformadepagamento int, oidpapel int);

-- ItemNotaFiscalEntradaMap's ValorIcms and ProdutoRepository: taxes of an entry invoice's item.
DROP TABLE IF EXISTS itnfentcomplemento;
CREATE TABLE itnfentcomplemento (numord int, item varchar, valoricms numeric, valtribantecipada numeric);

-- ProdutoAgregadoSugeridoMap's formulas: orders and quantities counted per product.
DROP TABLE IF EXISTS tmp_prodped;
CREATE TABLE tmp_prodped (codpro varchar, contador int, quantidade numeric);

-- PedidoRepository: items of a load that are sent apart (simple shipment) and not exported.
DROP TABLE IF EXISTS controlesimplesremessa;
CREATE TABLE controlesimplesremessa (numord int, item int);

-- Functions.

-- 1 when the text is an EAN/GTIN bar code (8, 12, 13 or 14 digits) whose last digit is its check digit, else 0.
-- ProdutoRepository.ObterListaCodigoEanProduto lists the product's codes for which it is 1.
CREATE OR REPLACE FUNCTION valida_ean(codigo varchar) RETURNS int LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN c ~ '^([0-9]{8}|[0-9]{12,14})$'
                 AND (10 - (SELECT sum(substr(c, length(c) - i, 1)::int * CASE WHEN i % 2 = 1 THEN 3 ELSE 1 END)
                            FROM generate_series(1, length(c) - 1) AS i) % 10) % 10 = right(c, 1)::int
            THEN 1 ELSE 0 END
    FROM (SELECT trim(codigo) AS c) AS t $$;

-- AutorizacaoNotaDeCompraRepository's listing of purchase invoices to approve, per document (DOCDEORIGEM) of a
-- company (its RESCOPO):
-- the due date of the document's first payable;
CREATE OR REPLACE FUNCTION obtervencimentoprimeiracontapagar(documento int) RETURNS timestamp
    LANGUAGE sql STABLE AS $$
    SELECT min(vencimento) FROM contaapagar WHERE oid > 7 AND rdocdeorigem = documento $$;

-- the sign-offs (VISTO) and approvals (APROVACAO) that its value needs: those of the company's band of that kind
-- that the value falls in (the lowest upper limit VALOR not below it), 0 above every band;
CREATE OR REPLACE FUNCTION obtervistoalcada(empresa int, tipo int, valor numeric) RETURNS int
    LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT a.visto FROM alcada a WHERE a.oid > 7 AND a.ritem = empresa AND a.rtipo = tipo
                     AND a.valor >= obtervistoalcada.valor ORDER BY a.valor LIMIT 1), 0) $$;

CREATE OR REPLACE FUNCTION obteraprovacaoalcada(empresa int, tipo int, valor numeric) RETURNS int
    LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT a.aprovacao FROM alcada a WHERE a.oid > 7 AND a.ritem = empresa AND a.rtipo = tipo
                     AND a.valor >= obteraprovacaoalcada.valor ORDER BY a.valor LIMIT 1), 0) $$;

-- the acts of a kind (sign-off, approval) already made on its payables, neither reversed nor returned, counted as
-- the repository's GerarAtoFinanceiro counts them.
CREATE OR REPLACE FUNCTION obterquantidadeaprovacaoalcada(documento int, tipoato int) RETURNS int
    LANGUAGE sql STABLE AS $$
    SELECT count(*)::int FROM atofinanceiro ato
    WHERE ato.oid > 7 AND ato.rdocdevolucao <= 7 AND ato.restorno <= 7 AND ato.rtipo = tipoato
      AND EXISTS (SELECT 1 FROM contaapagar cp JOIN acaofinanceira acao ON acao.rconta = cp.oid
                  WHERE cp.oid > 7 AND acao.ratofinanceiro = ato.oid AND cp.rdocdeorigem = documento) $$;

-- What the Fenix stand-in's payment, plans and discounts read.
-- PARCELAPLANO.QUANTPARCELAS: how many installments an option of a plan makes; TIPODEDOCUMENTO.VISTAPRAZO: the kind
-- of installment a document type is for (VISTA, PRAZO); PORTADOR: the carrier accounts (named in ITEM) an installment
-- is paid into; ITEMAUTORIZADO.SENHA: the password a customer's authorised buyer gives.
ALTER TABLE parcelaplano ADD COLUMN IF NOT EXISTS quantparcelas int NOT NULL DEFAULT 1;
ALTER TABLE tipodedocumento ADD COLUMN IF NOT EXISTS vistaprazo varchar;
DROP TABLE IF EXISTS portador;
CREATE TABLE portador (oid int PRIMARY KEY);
ALTER TABLE itemautorizado ADD COLUMN IF NOT EXISTS senha varchar;

-- What the Fenix stand-in's delivery, freight, people, kinds and history read.
-- The quotation's kind (TiposOrcamento: 0 a sale, 1 other outflow, 2 a transfer) and an other outflow's invoicing data.
ALTER TABLE pediclicomplemento ADD COLUMN IF NOT EXISTS tipoorcamento int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS mercadoriacomretorno int,
    ADD COLUMN IF NOT EXISTS operacaotributada int, ADD COLUMN IF NOT EXISTS codmensagemtributaria varchar, ADD COLUMN IF NOT EXISTS depositodestino varchar;

-- What the Fenix stand-in's users, related sellers and addresses read.
-- The groups a user belongs to (fenix.Usuario.AdicionarGrupo/RemoverGrupo, ctrClassConsultaUsuario.nFiltroOIDGrupo); the
-- districts registered beforehand, by OID as PEDICLICAD.RBAIRRO names them (fenix.Endereco.ObterListaBairros).
DROP TABLE IF EXISTS grupousuario;
CREATE TABLE grupousuario (rusuario int, rgrupo int);
DROP TABLE IF EXISTS bairro;
CREATE TABLE bairro (oid int, nome varchar(60));
