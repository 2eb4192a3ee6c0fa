/*
 * Issues GNRE tax guides for electronic invoices through the spdGnreX component. EnviarGuias asks
 * the fiscal service for invoices from the configured branches and loads each invoice's XML. An
 * invoice with no stored receipt gets a tx2 guide built from its product codes and a computed
 * date, is sent, and the receipt is polled, with resends under set conditions. The receipt is then
 * checked, the guide is printed when a printer is configured, and the receipt is saved with a
 * printed flag. The invoice being handled is kept in XmlNota, which the date and logging helpers
 * read, so it must be set before sending.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;
using Common.Logging;
using GnreX;
using GalraRo.Comum.Servicos;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Servicos;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Entidades.Comum;
using GalraRo.Core.Exceptions;

namespace GalraRo.EmissorGNRE.Library.Services
{
    public class GNREService
    {
        #region Localização

        private ILog _logger;

        public ILog Logger
        {
            // Created on first access and cached in _logger.
            get { return _logger ?? (_logger = LogManager.GetLogger<GNREService>()); }
        }

        #endregion

        /// <summary>
        /// One component instance serves every send, receipt query, UF extraction and print call in
        /// this class.
        /// </summary>
        public spdGnreX _spdGNReX = new spdGnreX();

        /// <summary>
        /// XML of the invoice being processed. GravarLog reads nNF, serie and the UF from it, and
        /// the due-date logic reads dhEmi. While it is empty, log lines carry blank invoice fields.
        /// </summary>
        public string XmlNota = string.Empty;

        /// <summary>
        /// Shared by ObterValorTagXML and ObterDestUfXML. Each LoadXml replaces its content, so a
        /// value must be read before another lookup loads a different XML.
        /// </summary>
        private XmlDocument _xDoc = new XmlDocument();

        /// <summary>
        /// Splits the comma-separated branch setting, so "1,2" becomes ["1","2"]. A
        /// RegisterNotFoundException leaves the result null, which EnviarGuias treats as nothing to
        /// send.
        /// </summary>
        private IList<NotaFiscalEletronicaContract> ObterNotasFiscaisParaEmitirGuia()
        {
            IList<NotaFiscalEletronicaContract> retorno = null;

            try
            {
                string[] filiais = ConfigurationManager.AppSettings["emissao.gnre.Filial"].Split(',');

                IFiscalService fiscalService = ObjectFactory.GetObject<IFiscalService>();

                retorno = fiscalService.ObterNotasFiscaisParaEmitirGuia(filiais);
            }
            catch (RegisterNotFoundException)
            {
            }

            return retorno;
        }

        /// <summary>
        /// Returns null when the service raises RegisterNotFoundException, and EnviarGuias then
        /// skips that invoice.
        /// </summary>
        private NotaFiscalEletronicaXMLContract ObterXMLParaEmitirGuia(int codigo)
        {
            IFiscalService fiscalService = ObjectFactory.GetObject<IFiscalService>();

            NotaFiscalEletronicaXMLContract notaXml = null;

            try
            {
                notaXml = fiscalService.ObterXMLParaEmitirGuia(codigo);
            }
            catch (RegisterNotFoundException)
            {
            }

            return notaXml;
        }

        /// <summary>
        /// Sends the guide, extracts the receipt number, waits, then queries that receipt, and
        /// repeats while ReEnviar says so. The result is the receipt from the last pass. It is
        /// empty only if an exception occurs before the first extraction, because exceptions are
        /// logged and swallowed.
        /// </summary>
        private string EnviarGuia(string xml, int codigoNota)
        {
            string retornoConsultaRecibo = string.Empty;

            int ReEnvios = 0;

            // The post-increment check lets the loop run after passes 1 through 5, so there are at
            // most six sends. The ReEnvios < 5 limit also stops it after six sends when every
            // reply is the business-day rejection.
            int passagens = 0;

            string recibo = string.Empty;

            try
            {
                GravarLog("Nota selecionada para envio");

                // Extracted once and reused for the tx2 content and for every receipt query.
                string UF = _spdGNReX.ExtrairUFDestinatario(xml);

                do
                {
                    // ReEnvios is raised only for the business-day rejection; a reply lacking a
                    // processing status resends with the same date offset, still bounded by the
                    // limit of five resends.
                    if (retornoConsultaRecibo.Contains("A data de pagamento informada nao e dia util"))
                        ReEnvios++;

                    string recuperarRecibo;

                    // ReEnvios is added to the configured day offset, so each business-day
                    // rejection moves the date one day later. For example, an offset of 2 becomes
                    // 3 after the first rejection.
                    recuperarRecibo = _spdGNReX.EnviarGuia(xml, formatarConteudoTx2Complementar(UF, ReEnvios, codigoNota), "PartilhaICMS");

                    recibo = _spdGNReX.ExtrairNumeroRecibo(recuperarRecibo);

                    System.Threading.Thread.Sleep(2000); // garantir que ira encontrar o registro

                    string CNPJDest;

                    // For ES the query also gets the first CNPJ element in document order, found
                    // with primeiro=true. Other states send an empty CNPJ.
                    CNPJDest = UF.ToUpper().Equals("ES") ? ObterValorTagXML(xml, "CNPJ", true) : string.Empty;

                    retornoConsultaRecibo = _spdGNReX.ConsultaReciboGuia(recibo, UF, CNPJDest);
                }
                while (ReEnviar(retornoConsultaRecibo) == true && ReEnvios < 5 && passagens++ < 5);
            }
            catch (Exception ex)
            {
                GravarLog(ex.Message, true);
            }

            return recibo;
        }

        /// <summary>
        /// Builds tx2 text with the following sequence: formato=tx2, INCLUIR, the optional
        /// c33_dataPagamento line, one item block per product code, then SALVAR. For ES the date
        /// keys become dPag and dVen, and the INCLUIRITEM and SALVARITEM lines are removed, which
        /// leaves the item fields inside the main record. If an exception occurs, it returns an
        /// empty string.
        /// </summary>
        public string formatarConteudoTx2Complementar(string UF, int acrescimoDiaUtil, int codigoNota)
        {
            string conteudo = "";
            // This call sits outside the try, so a failure here reaches EnviarGuia's catch instead
            // of this method's.
            IList<int?> codigoProdutoNotaGNRE = pegarCodigoProdutoNotaGNRE(codigoNota);

            try
            {
                // The generator always returns a date, so the c33 line and each item's c14 line
                // are always written.
                string vencimentoAEnviar = GerarVenciemntoAEnviarParaC14_dataVencimento_C33_dataPagamento(acrescimoDiaUtil);

                conteudo = "formato=tx2" + System.Environment.NewLine +
                                   "INCLUIR" + System.Environment.NewLine +
                                   (!String.IsNullOrEmpty(vencimentoAEnviar) ? "c33_dataPagamento=" + vencimentoAEnviar + System.Environment.NewLine : "") +
                                   ConteudoTx2Complemento_Item(UF, vencimentoAEnviar, codigoProdutoNotaGNRE) +
                                   "SALVAR";
                if (UF.ToUpper().Equals("ES"))
                {
                    conteudo = conteudo.Replace("c33_dataPagamento", "dPag");
                    conteudo = conteudo.Replace("c14_dataVencimento", "dVen");
                    conteudo = conteudo.Replace("INCLUIRITEM" + System.Environment.NewLine, "");
                    conteudo = conteudo.Replace("SALVARITEM" + System.Environment.NewLine, "");                   
                }
            }
            catch (Exception ex)
            {
                GravarLog(ex.Message, true);
            }

            return conteudo;
        }

        /// <summary>
        /// Produces one INCLUIRITEM...SALVARITEM block per code, and an empty list produces no
        /// blocks. A null code omits c26_produto. ES omits the receita field but still writes its
        /// newline, and MT adds a fixed detalhamentoReceita line.
        /// </summary>
        public string ConteudoTx2Complemento_Item(string UF, string vencimentoAEnviar, IList<int?> listaCodigoProdutoGNRE)
        {
            string itens = "";

            #region Constantes
            string receita = "100102"; // ICMS Substituição Tributária pelas Saídas subsequentes - Guia código 31
            #endregion

            foreach (var codigoProdutoGNRE in listaCodigoProdutoGNRE)
            {
                itens += "INCLUIRITEM" + System.Environment.NewLine +
                                       (UF.ToUpper().Equals("ES") ? "" : "c02_receita=" + receita) + System.Environment.NewLine +
                                       (!UF.ToUpper().Equals("ES") && codigoProdutoGNRE != null ? "c26_produto=" + codigoProdutoGNRE + System.Environment.NewLine : "") +
                                       (!String.IsNullOrEmpty(vencimentoAEnviar) ? "c14_dataVencimento=" + vencimentoAEnviar + System.Environment.NewLine : "") +
                                       (UF.ToUpper().Equals("MT") ? "c25_detalhamentoReceita=000055" + System.Environment.NewLine : "") +
                                       "SALVARITEM" + System.Environment.NewLine;
            }
            return itens;

        }
        /// <summary>
        /// Has no catch, so a service failure propagates to formatarConteudoTx2Complementar's
        /// caller.
        /// </summary>
        public IList < int? > pegarCodigoProdutoNotaGNRE(int codigoNota)
        {
            IFiscalService fiscalService = ObjectFactory.GetObject<IFiscalService>();

            IList<int?> listaCodigoProdutoGNRE = fiscalService.ObterCodigoProdutoNotaGNRE(codigoNota);

            return listaCodigoProdutoGNRE;
        }

        /// <summary>
        /// Day offset is the configured value (0 when the setting is missing or not numeric) plus
        /// acrescimoDiaUtil. When the emission-date setting is "S", the first ten characters of the
        /// last dhEmi in XmlNota are used, but only if that date is before today. Otherwise, a
        /// positive offset gives today plus that many days (config 2 and one rejection give today +
        /// 3), and a zero or negative offset gives today, formatted yyyy-MM-dd.
        /// </summary>
        private string GerarVenciemntoAEnviarParaC14_dataVencimento_C33_dataPagamento(int acrescimoDiaUtil)
        {

            string vencimentoEnviar = "";

            int diasDataVencimentoAEnviar = 0;
            int.TryParse(ConfigurationManager.AppSettings["tecnospeed.gnre.tx2Complementar_DataVencimento_Acrescimo"], out diasDataVencimentoAEnviar);
            diasDataVencimentoAEnviar += acrescimoDiaUtil;

            if (ConfigurationManager.AppSettings["tecnospeed.gnre.tx2Complementar_DataVencimento_EmissaoNF"] == "S")
            {
                // If dhEmi is shorter than ten characters, Substring throws, and
                // formatarConteudoTx2Complementar then returns an empty string.
                string dataEmissaoNF = ObterValorTagXML(XmlNota, "dhEmi", false).Substring(0, 10);

                if (!String.IsNullOrEmpty(dataEmissaoNF) && DateTime.Parse(dataEmissaoNF).Date < DateTime.Now.Date)
                    vencimentoEnviar = dataEmissaoNF;
            }
            if (String.IsNullOrEmpty(vencimentoEnviar) && diasDataVencimentoAEnviar > 0)
            {
                vencimentoEnviar = DateTime.Now.Date.AddDays(diasDataVencimentoAEnviar).ToString("yyyy-MM-dd");
            }
            else if (String.IsNullOrEmpty(vencimentoEnviar))
            {
                vencimentoEnviar = DateTime.Now.Date.ToString("yyyy-MM-dd");
            }
            
            return vencimentoEnviar;

        }

        /// <summary>
        /// Looks up the state by the destination UF of XmlNota and reads its additional-data code
        /// for the C39 extra field. When a code exists, it returns two tx2 lines pairing that code
        /// with chaveSefaz, otherwise an empty string. SingleOrDefault throws if more than one
        /// state has the same code.
        /// </summary>
        private string GerarTx2ComplementarParaC39(string chaveSefaz)
        {
            string conteudo = string.Empty;

            string camposExtrasCodigo = string.Empty;

            string destUF = ObterDestUfXML(XmlNota);

            Estado uf = DomainBaseRepository<Estado, IEstadoRepository>.Repository.SelectQuery<Estado>(p => p.Sigla == destUF).SingleOrDefault();

            if (uf != null)
            {
                IComumService comumService = ObjectFactory.GetObject<IComumService>();

                camposExtrasCodigo = comumService.ObterDadoAdicional(uf.Codigo, (int)DadosAdicionaisUF.ChaveNFeGNREC39);
            }

            if (!String.IsNullOrEmpty(camposExtrasCodigo))
            {
                conteudo = "c39_camposExtras_Codigo=" + camposExtrasCodigo + System.Environment.NewLine +
                           "c39_camposExtras_Valor=" + chaveSefaz + System.Environment.NewLine;
            }

            return conteudo;
        }

        /// <summary>
        /// Returns true for the business-day rejection, or when the reply has neither
        /// "situacaoProcess" nor "tProc", which means there is no processing status yet. Any reply
        /// with a status and no rejection stops the loop.
        /// </summary>
        public bool ReEnviar(string consultaRecibo)
        {
            if (consultaRecibo.Contains("A data de pagamento informada nao e dia util"))
            {
                return true;
            }
            else if (!consultaRecibo.Contains("situacaoProcess") && !consultaRecibo.Contains("tProc"))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The setting emissao.gnre.logConfig controls output. A value of 0, a missing setting or a
        /// non-numeric setting logs nothing. A value of 1 logs only errors, and 2 logs errors and
        /// messages. For example, with config 1 an informational call is dropped. The two
        /// invalid-XML messages skip the UF lookup, so the component is not asked to parse the
        /// invoice again.
        /// </summary>
        private void GravarLog(string texto, bool erro = false)
        {
            string nNF = ObterValorTagXML(XmlNota, "nNF", false);
            string serie = ObterValorTagXML(XmlNota, "serie", false);

            string uf = "";

            if (!texto.Equals("XML informado inválido") && !texto.Equals("XML Destinatário inválido"))
                uf = ObterUfDestinatario(XmlNota);

            int config = 0;
            int.TryParse(ConfigurationManager.AppSettings["emissao.gnre.logConfig"], out config);

            if (erro && config > 0)
                Logger.Error($"{DateTime.Now.ToString()} >> {uf} - {nNF}/{serie} -> ERRO: {texto}");
            else if (config == 2)
                Logger.Info($"{DateTime.Now.ToString()} >> {uf} - {nNF}/{serie} -> MSG: {texto}");
        }

        /// <summary>
        /// Returns the inner XML of the first match when primeiro is true, otherwise of the last
        /// match. It returns empty when the tag is absent or xml is empty. Malformed XML makes
        /// LoadXml throw.
        /// </summary>
        public string ObterValorTagXML(string xml, string tag, bool primeiro = false)
        {
            string retorno = string.Empty;

            if (!string.IsNullOrEmpty(xml))
            {
                _xDoc.LoadXml(xml);

                XmlNodeList xNodeChaveNfe = _xDoc.GetElementsByTagName(tag);

                if (xNodeChaveNfe != null)
                {
                    for (int Y1 = 0; Y1 < xNodeChaveNfe.Count; Y1++)
                    {
                        retorno = xNodeChaveNfe[Y1].InnerXml;

                        if (primeiro)
                            return retorno;
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Copies the first enderDest's content into its own document, so the UF read is the one
        /// inside the destination address. Any failure, such as a missing element or a parse error,
        /// yields an empty string.
        /// </summary>
        private string ObterDestUfXML(string xml)
        {
            try
            {
                _xDoc.LoadXml(xml);

                XmlDocument docValor = new XmlDocument();

                docValor.LoadXml("<enderDest>" + _xDoc.GetElementsByTagName("enderDest").Item(0).InnerXml + "</enderDest>");

                string UF = docValor.GetElementsByTagName("UF").Item(0).InnerText;

                return UF;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// emitiuiGNRe carries the print result from ImprimirGuia. Service errors are logged, not
        /// rethrown.
        /// </summary>
        private void GravarRecibo(string recibo, int codigoNotaFiscal, bool emitiuiGNRe)
        {
            try
            {
                IFiscalService fiscalService = ObjectFactory.GetObject<IFiscalService>();

                fiscalService.GravarReciboGNRE(recibo, codigoNotaFiscal, emitiuiGNRe);
            }
            catch (Exception ex)
            {
                GravarLog(ex.Message, true);
            }
        }

        /// <summary>
        /// Component failures are logged and give an empty UF, which ImprimirGuia then passes to
        /// the receipt query.
        /// </summary>
        private string ObterUfDestinatario(string xml)
        {
            string retorno = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(xml))
                    retorno = _spdGNReX.ExtrairUFDestinatario(xml);
            }
            catch (Exception ex)
            {
                GravarLog(ex.Message, true);
            }

            return retorno;
        }

        /// <summary>
        /// Registers the software house and loads the component configuration file named in
        /// settings. It then logs each entry of the pipe-separated certificate listing, and these
        /// lines appear only when logConfig is 2.
        /// </summary>
        public void IniciarComponenteTecnoSpeed()
        {
            try
            {
                _spdGNReX.ConfigurarSoftwareHouse("CNPJ_SOFTWARE_HOUSE", "");

                string arquivoConfig = ConfigurationManager.AppSettings["tecnospeed.gnre.Configuracao"];

                GravarLog($"{DateTime.Now.ToString()} >> Carregando arquivo .INI {arquivoConfig}");

                _spdGNReX.LoadConfig(arquivoConfig);

                string nomeCertificado = _spdGNReX.NomeCertificado;

                if (_spdGNReX == null)
                {
                    GravarLog($"{DateTime.Now.ToString()} >> _spdGNReX is NULL ");
                }
                if (_spdGNReX.ListarCertificados("") == null)
                {
                    GravarLog($"{DateTime.Now.ToString()} >> ListarCertificados(\"|\") is NULL ");
                }
                var listaCertificados = _spdGNReX.ListarCertificados("|").Split('|');

                GravarLog($"{DateTime.Now.ToString()} >> LISTAR CERTIFICADOS INSTALADOS NA MAQUINA << ");

                for (int i = 0; i < listaCertificados.Length; i++)
                {
                    GravarLog($"{DateTime.Now.ToString()} >> Listagem de certificado -> INFO: {listaCertificados[i]}");
                }

            }
            catch (Exception ex)
            {
                GravarLog(ex.Message, true);
            }
        }

        /// <summary>
        /// Queries the receipt with no CNPJ. Success needs one of the two success texts in the
        /// reply. Success is reported even when no printer is configured, in which case nothing is
        /// printed.
        /// </summary>
        private bool ImprimirGuia(string numeroRecibo, string uf)
        {
            bool guiaImpressaSucesso = false;

            try
            {
                string impressora = ConfigurationManager.AppSettings["tecnospeed.gnre.Impressora"];

                string xmlResultado = _spdGNReX.ConsultaReciboGuia(numeroRecibo, uf, string.Empty);

                if (xmlResultado.Contains("Lote Processado com sucesso") || xmlResultado.Contains("Consulta Dua realizada com sucesso"))
                {
                    //Imprimir a guia

                    if (!string.IsNullOrWhiteSpace(impressora))
                    {
                        GravarLog("GNRe sendo impressa em [" + impressora + "]");
                       
                        // The print template path is built under the component's template
                        // directory.
                        _spdGNReX.ImprimirGnre(xmlResultado, _spdGNReX.DiretorioTemplates + "\\vm200\\Impressao\\gnre.rtm", impressora, string.Empty);
                        GravarLog("GNRe impressa com sucesso");
                    }

                    guiaImpressaSucesso = true;
                }
                else
                {
                    GravarLog(_xDoc.InnerText);
                }
            }
            catch (Exception ex)
            {
                GravarLog(ex.Message, true);
            }

            return guiaImpressaSucesso;
        }

        /// <summary>
        /// Processes each pending invoice in turn. A stored receipt skips sending and goes straight
        /// to the print check. If a stored receipt fails to print, it is saved as empty, so the
        /// next run sends a new guide. A newly obtained receipt is kept even when printing fails.
        /// An exception that escapes ends the whole batch.
        /// </summary>
        public void EnviarGuias()
        {
            try
            {
                GravarLog("Enviando guias - inicio");

                IList<NotaFiscalEletronicaContract> notas = ObterNotasFiscaisParaEmitirGuia();

                if (notas != null)
                {
                    foreach (NotaFiscalEletronicaContract nota in notas)
                    {
                        NotaFiscalEletronicaXMLContract notaXml = ObterXMLParaEmitirGuia(nota.Codigo);

                        if (notaXml != null && !string.IsNullOrEmpty(notaXml.ConteudoXML))
                        {
                            string recibo = nota.ReciboGnre;

                            // Must be set before EnviarGuia, because the date and logging helpers
                            // read this invoice through XmlNota.
                            XmlNota = notaXml.ConteudoXML;

                            //recuperar recibo
                            if (string.IsNullOrEmpty(recibo))
                                recibo = EnviarGuia(notaXml.ConteudoXML, nota.Codigo);

                            //se tiver recibo
                            if (!string.IsNullOrEmpty(recibo))
                            {
                                //obter UF
                                string uf = ObterUfDestinatario(notaXml.ConteudoXML);

                                //imprimir
                                bool impresso = ImprimirGuia(recibo, uf);

                                //se tiver recibo antigo e a guia não imprimiu, reseta recibo
                                if (!impresso && !string.IsNullOrEmpty(nota.ReciboGnre))
                                    recibo = "";
                                //Gravar recibo
                                GravarRecibo(recibo, nota.Codigo, impresso);
                            }
                        }
                    }
                }

                GravarLog("Enviando guias - fim");
            }
            catch (Exception ex)
            {
                // Logged without the error flag, so this line appears only when logConfig is 2.
                GravarLog($"Erro: {ex.Message}");
            }
        }
    }
}
