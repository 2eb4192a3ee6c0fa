-- The tables, columns and database functions that the program's given SQL reads and that no mapping makes, in
-- PostgreSQL, in the current schema. "GalraRo.Venda.Orcamento.Host.exe criarbanco" runs it right after NHibernate's
-- SchemaExport of the mappings (Program.CriarBanco), so it makes its own tables anew as SchemaExport does; run again,
-- it gives the same database. Names and columns are the ones the given SQL uses, types follow how it uses them.
-- Where the given SQL reads under another name a table that a mapping makes (CATEGORIA for CATEGORIA_R,
-- SESSAOAPLICATIVO_R for SESSAOAPLICATIVO ...), that name is a view of the mapped table, so that what the program
-- writes through the mapping is what the given SQL reads; the columns the given SQL reads there and the mapping lacks
-- are added to the mapped table.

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

-- ItemMap's filter "OID > 7 AND EXCLUIDO = 0".
ALTER TABLE item ADD COLUMN IF NOT EXISTS excluido int NOT NULL DEFAULT 0;

-- OrdemCompraRepository, FilialRepository, FornecedorRepository, AutorizacaoNotaDeCompraRepository (ORDEMDECOMPRA_R).
ALTER TABLE ordemdecompra ADD COLUMN IF NOT EXISTS rfornecedor int, ADD COLUMN IF NOT EXISTS rsolicitante int,
    ADD COLUMN IF NOT EXISTS nome varchar, ADD COLUMN IF NOT EXISTS observacao varchar, ADD COLUMN IF NOT EXISTS data timestamp,
    ADD COLUMN IF NOT EXISTS previsaofaturamento timestamp;

-- PESSOA_R: ItemRepository, OrdemCompraRepository (the branch's RESCOPO), ClienteMap and FilialOrcamentoMap formulas.
ALTER TABLE pessoa ADD COLUMN IF NOT EXISTS nome varchar, ADD COLUMN IF NOT EXISTS rescopo int;

-- Names of mapped tables.

-- _ObterParametro (ObterParametroUseCase.Obter, ParametroRepository): the parameter's category.
DROP VIEW IF EXISTS categoria;
CREATE VIEW categoria AS SELECT * FROM categoria_r;

-- UsuarioRepository: an application session is open while its TERMINO is null.
DROP VIEW IF EXISTS sessaoaplicativo_r;
CREATE VIEW sessaoaplicativo_r AS SELECT * FROM sessaoaplicativo;

DROP VIEW IF EXISTS ordemdecompra_r;
CREATE VIEW ordemdecompra_r AS SELECT * FROM ordemdecompra;

DROP VIEW IF EXISTS pessoa_r;
CREATE VIEW pessoa_r AS SELECT * FROM pessoa;

-- UsuarioRepository.ObterDadosFilialPorTokenUsuario: "web.TokenUsuario" unquoted (the mapping quotes it).
DROP VIEW IF EXISTS web.tokenusuario;
CREATE VIEW web.tokenusuario AS SELECT * FROM web."TokenUsuario";

-- Tables.

-- UsuarioRepository and EmpresaRepository: the user's company.
DROP TABLE IF EXISTS empresacad;
CREATE TABLE empresacad (oid int, codigo varchar, nome varchar, razsoc varchar);

-- Approval bands (OrdemCompraRepository, FilialRepository, FornecedorRepository, AutorizacaoNotaDeCompraRepository):
-- per company (RITEM) and kind (RTIPO), VALOR is a band's upper limit, VISTO and APROVACAO the sign-offs it needs.
DROP TABLE IF EXISTS alcada;
CREATE TABLE alcada (oid int, ritem int, rtipo int, valor numeric, visto int, aprovacao int);

-- A purchase order's lines and the requests they come from (OrdemCompraRepository, FilialRepository,
-- FornecedorRepository).
DROP TABLE IF EXISTS detalheordem;
CREATE TABLE detalheordem (oid int, rordemdecompra int, rdetalhesolicitacao int, quantidade numeric,
    quantidaderecebida numeric, custo numeric);
DROP TABLE IF EXISTS detalhesolicitacao;
CREATE TABLE detalhesolicitacao (oid int, rinsumo int, runidade int, nome varchar);

-- OrdemCompraRepository.ObterListaDeAnexos: attachments (ANEXO_R) of an item and their files (ITEMEXTERNO_R).
DROP TABLE IF EXISTS anexo_r;
CREATE TABLE anexo_r (oid int, ritem int, ranexo int);
DROP TABLE IF EXISTS itemexterno_r;
CREATE TABLE itemexterno_r (oid int, codigo varchar, atualizadoem timestamp, dadotexto text);

-- Functions.

-- 1 when the text is an EAN/GTIN bar code (8, 12, 13 or 14 digits) whose last digit is its check digit, else 0.
-- ProdutoRepository.ObterListaCodigoEanProduto lists the product's codes for which it is 1.
CREATE OR REPLACE FUNCTION valida_ean(codigo varchar) RETURNS int LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN c ~ '^([0-9]{8}|[0-9]{12,14})$'
                 AND (10 - (SELECT sum(substr(c, length(c) - i, 1)::int * CASE WHEN i % 2 = 1 THEN 3 ELSE 1 END)
                            FROM generate_series(1, length(c) - 1) AS i) % 10) % 10 = right(c, 1)::int
            THEN 1 ELSE 0 END
    FROM (SELECT trim(codigo) AS c) AS t $$;
