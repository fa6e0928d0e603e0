/*
 * Builds and shows the task report from the filters that RelatorioTarefa.aspx put in
 * HttpContext.Items before its Server.Transfer. On the first load the values are copied into
 * hidden fields and parsed into a RelatorioDTO with nested employee, client and task DTOs. That
 * DTO goes to MontarRelatorio, which puts the HTML returned by RelatorioBLL into ltlHtml. The
 * export button posts back and hands pnlRelatorio, which holds that HTML, to the Excel export.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using Torrinia.App_Code;
using System.Web;

namespace Torrinia
{
    public partial class RelatorioTarefa_Action : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Items only hold the filters during the transferred request, so they are read on
                // the first load alone. A direct request finds them null, and the resulting
                // NullReferenceException goes to the catch.
                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    HttpContext current = HttpContext.Current;
                    hfCodEmpr.Value = current.Items["CodEmpr"].ToString();
                    hfDataInicial.Value = current.Items["DataInicial"].ToString();
                    hfDataFinal.Value = current.Items["DataFinal"].ToString();
                    hfCodFunc.Value = current.Items["CodFunc"].ToString();
                    hfStatus.Value = current.Items["Status"].ToString();
                    hfCodCli.Value = current.Items["Cliente"].ToString();

                    RelatorioDTO relatorioDTO = new RelatorioDTO();
                    // Convert.ToDateTime parses with the current culture, so an empty or malformed
                    // date from the form throws FormatException and ends up in the warning panel.
                    relatorioDTO.DataInicial = Convert.ToDateTime(hfDataInicial.Value);
                    relatorioDTO.DataFinal = Convert.ToDateTime(hfDataFinal.Value);

                    FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                    funcionarioDTO.CodFunc = Convert.ToInt32(hfCodFunc.Value);
                    relatorioDTO.CodEmpr = Convert.ToInt32(hfCodEmpr.Value);

                    ClienteDTO clienteDTO = new ClienteDTO();
                    // The "0" first-item value of the lists in RelatorioTarefa parses to 0 here
                    // and is passed on unchanged.
                    clienteDTO.CodCli = Convert.ToInt32(hfCodCli.Value);
                    
                    TarefaDTO tarefaDTO = new TarefaDTO();
                    tarefaDTO.FlagFinalizadaTarefa = Convert.ToInt32(hfStatus.Value);

                    relatorioDTO.Funcionario = funcionarioDTO;
                    relatorioDTO.Cliente = clienteDTO;
                    relatorioDTO.Tarefa = tarefaDTO;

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
            Utils util = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            util.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.Relatorio = relatorioDTO;
            RelatorioBLL relatorioBLL=new RelatorioBLL();
           string vHtml= relatorioBLL.RetornarRelatorioTarefas(configuracaoDTO);

           if (relatorioDTO.Equals("")) { }
           else
               ltlHtml.Text = vHtml;
        }

        protected void btnExportarExcel_Click(object sender, EventArgs e)
        {
            ExportacaoDTO exportacaoDTO= new ExportacaoDTO();
            // The page and pnlRelatorio go to the exporter. On this postback the panel still holds
            // the report, because Literal keeps its Text in view state.
            exportacaoDTO.Pagina = this.Page;
            exportacaoDTO.CharSet= "";
            exportacaoDTO.TipoDocumento= TypeDocumentEnum.Excel;
            exportacaoDTO.Componente = pnlRelatorio;
            exportacaoDTO.NomeDocumento = "Relatório de Tarefas";
            Expotacoes expotacoes = new Expotacoes();
            expotacoes.ExportarParaExcel(exportacaoDTO);


        }
    }
}
