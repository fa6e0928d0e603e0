/*
 * Shows the reimbursement report. On the first request it reads the dates, employee and company
 * that RelatorioReembolso placed in HttpContext.Items before Server.Transfer, and keeps them in
 * hidden fields. It then asks RelatorioBLL for the report HTML through ConfiguracaoDTO.Relatorio.
 * The export button sends pnlRelatorio to Excel.
 */
using Torrinia.App_Code;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public partial class RelatorioReembolso_Action : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    HttpContext context = HttpContext.Current;

                    hfCodEmpr.Value = context.Items["CodEmpr"].ToString();
                    hfDataInicial.Value = context.Items["DataInicial"].ToString();
                    hfDataFinal.Value = context.Items["DataFinal"].ToString();
                    hfCodFunc.Value = context.Items["CodFunc"].ToString();

                    RelatorioDTO relatorioDTO = new RelatorioDTO();
                    // Unlike the user-count report, blank dates are not mapped to MinValue.
                    // Convert.ToDateTime throws on an empty string, and the message appears in the
                    // warning panel.
                    relatorioDTO.DataInicial = Convert.ToDateTime(hfDataInicial.Value);
                    relatorioDTO.DataFinal = Convert.ToDateTime(hfDataFinal.Value);
                    FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                    // An employee code of 0 arrives when a profile 1 user left the employee choice
                    // at "0".
                    funcionarioDTO.CodFunc = Convert.ToInt32(hfCodFunc.Value);
                    relatorioDTO.Funcionario = funcionarioDTO;
                    relatorioDTO.CodEmpr = Convert.ToInt32(hfCodEmpr.Value);
                    MontarRelatorio(relatorioDTO);
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        private void MontarRelatorio(RelatorioDTO relatorioDTO)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            // RelatorioBLL takes its filters from the configuration object, so the report DTO must
            // be attached before the call.
            configuracaoDTO.Relatorio = relatorioDTO;

            RelatorioBLL relatorioBLL = new RelatorioBLL();
            string s = relatorioBLL.RetornarRelatorioReembolso(configuracaoDTO);

            // An empty result leaves ltlHtml with whatever text it already had.
            if (!s.Equals(""))
                ltlHtml.Text = s;
        }

        /// <summary>
        /// Exports pnlRelatorio as an Excel document named "Relatório de Reembolso".
        /// </summary>
        protected void btnExportarExcel_Click(object sender, EventArgs e)
        {
            ExportacaoDTO exportacaoDTO = new ExportacaoDTO();
            exportacaoDTO.Pagina = this.Page;
            exportacaoDTO.CharSet = "";
            exportacaoDTO.TipoDocumento = TypeDocumentEnum.Excel;
            exportacaoDTO.Componente = pnlRelatorio;
            exportacaoDTO.NomeDocumento = "Relatório de Reembolso";

            Expotacoes expotacoes = new Expotacoes();
            expotacoes.ExportarParaExcel(exportacaoDTO);
        }
    }
}
