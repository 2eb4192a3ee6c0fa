namespace GalraRo.Domain.Orcamento.Recursos.Venda.Orcamento {
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str ou recrie seu projeto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class EmailOrcamentoClienteResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EmailOrcamentoClienteResource() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalraRo.Domain.Orcamento.Recursos.Venda.Orcamento.EmailOrcamentoClienteResource", typeof(EmailOrcamentoClienteResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a [ARQUIVOEXPORTADO].
        /// </summary>
        internal static string _ARQUIVOEXPORTADO_ {
            get {
                return ResourceManager.GetString("[ARQUIVOEXPORTADO]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a [CODFILIAL].
        /// </summary>
        internal static string _CODFILIAL_ {
            get {
                return ResourceManager.GetString("[CODFILIAL]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a [DATAHORA].
        /// </summary>
        internal static string _DATAHORA_ {
            get {
                return ResourceManager.GetString("[DATAHORA]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a [NOMEFILIAL].
        /// </summary>
        internal static string _NOMEFILIAL_ {
            get {
                return ResourceManager.GetString("[NOMEFILIAL]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a [NOMEVENDEDOR].
        /// </summary>
        internal static string _NOMEVENDEDOR_ {
            get {
                return ResourceManager.GetString("[NOMEVENDEDOR]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a [NUMPED].
        /// </summary>
        internal static string _NUMPED_ {
            get {
                return ResourceManager.GetString("[NUMPED]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a /Orders/.
        /// </summary>
        internal static string EMAIL_ORC_NOME_INICIAL_ARQUIVO_ANEXO {
            get {
                return ResourceManager.GetString("EMAIL_ORC_NOME_INICIAL_ARQUIVO_ANEXO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Pedido de [NOMEVENDEDOR].
        /// </summary>
        internal static string EMAIL_ORC_PADRAO_ASSUNTO {
            get {
                return ResourceManager.GetString("EMAIL_ORC_PADRAO_ASSUNTO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Prezado(a).
        ///
        ///O pedido do vendedor [NOMEVENDEDOR] foi salvo em [DATAHORA].
        ///
        ///A filial responsável pelo pedido foi [NOMEFILIAL].
        ///
        ///Segue anexa a versão exportada do pedido Nº [NUMPED], ([ARQUIVOEXPORTADO]).
        ///.
        /// </summary>
        internal static string EMAIL_ORC_PADRAO_MENSAGEM {
            get {
                return ResourceManager.GetString("EMAIL_ORC_PADRAO_MENSAGEM", resourceCulture);
            }
        }
    }
}
