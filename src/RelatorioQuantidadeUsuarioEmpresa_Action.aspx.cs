/*
 * Builds the user-per-company report from the company code and dates that
 * RelatorioQuantidadeUsuarioEmpresa passes through HttpContext.Items. It copies them into hidden
 * fields and fills ltlHtml with the HTML string the BLL returns. The report is built only on the
 * first request; the Excel export postback sends pnlRelatorio as it stands then.
 */
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public partial class RelatorioQuantidadeUsuarioEmpresa_Action : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    HttpContext context = HttpContext.Current;

                    // These keys exist only when the page is reached through Server.Transfer from
                    // the filter page. If it is opened directly, Items lacks them and the
                    // NullReferenceException is shown in the warning panel.
                    hfCodEmpr.Value = context.Items["CodEmpr"].ToString();
                    hfDataInicial.Value = context.Items["DataInicial"].ToString();
                    hfDataFinal.Value = context.Items["DataFinal"].ToString();

                    RelatorioDTO relatorioDTO = new RelatorioDTO();
                    // A "0" left by the filter's preselected company passes through as 0.
                    relatorioDTO.CodEmpr = Convert.ToInt32(hfCodEmpr.Value);

                    // Blank dates become DateTime.MinValue instead of failing to parse; how
                    // MinValue is treated is left to the BLL.
                    if (hfDataInicial.Value == "")
                    {
                        relatorioDTO.DataInicial = DateTime.MinValue;
                    }
                    else
                    {
                        relatorioDTO.DataInicial = Convert.ToDateTime(hfDataInicial.Value);
                    }

                    if (hfDataFinal.Value == "")
                    {
                        relatorioDTO.DataFinal = DateTime.MinValue;
                    }
                    else
                    {
                        relatorioDTO.DataFinal = Convert.ToDateTime(hfDataFinal.Value);
                    }

                    MontaRelatorio(relatorioDTO);
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        private void MontaRelatorio(RelatorioDTO relatorioDTO)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            BLL.RelatorioEmpresaBLL relatorioBLL = new BLL.RelatorioEmpresaBLL();
            // The BLL returns ready HTML, which is placed in the literal as it is.
            ltlHtml.Text = relatorioBLL.RetornarQuantidadeUsuarioEmpresa(relatorioDTO, configuracaoDTO);
        }

        /// <summary>
        /// Exports the contents of pnlRelatorio as an Excel document named after the report.
        /// </summary>
        protected void btnExportarExcel_Click(object sender, EventArgs e)
        {
            ExportacaoDTO exportacaoDTO = new ExportacaoDTO();
            exportacaoDTO.Pagina = this.Page;
            exportacaoDTO.CharSet = "";
            exportacaoDTO.TipoDocumento = TypeDocumentEnum.Excel;
            exportacaoDTO.Componente = pnlRelatorio;
            exportacaoDTO.NomeDocumento = "Relatório de Usuário x Empresa";

            Torrinia.App_Code.Expotacoes expotacoes = new Torrinia.App_Code.Expotacoes();
            expotacoes.ExportarParaExcel(exportacaoDTO);
        }
    }
}
