/*
 * Filter page for the report of user counts per company. Only profile 1 gets a filled company list
 * and the generate button. Generating hands the dates and the chosen company to
 * RelatorioQuantidadeUsuarioEmpresa_Action.aspx through HttpContext.Items.
 */
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace Torrinia
{
    public partial class RelatorioQuantidadeUsuarioEmpresa : System.Web.UI.Page
    {
        private Int32 codPerfil = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            codPerfil = Convert.ToInt32(Session["CodPerfil"]);

            if (!IsPostBack)
            {
                multiview.ActiveViewIndex = 0;

                if (codPerfil == 1)
                {
                    PopularEmpresa();
                }
                else
                {
                    // Other profiles have no way to generate: the company list stays empty and
                    // disabled.
                    btnGerar.Enabled = false;
                    btnGerar.Visible = false;
                    ddlEmpresa.Enabled = false;
                }

            }
        }

        protected void btnGerar_Click(object sender, EventArgs e)
        {
            HttpContext context = HttpContext.Current;

            // Items lives only for the current request, which Server.Transfer keeps, so the action
            // page can read these keys; a redirect would start a new request without them.
            context.Items.Add("DataInicial", txtDataInicial.Text);
            context.Items.Add("DataFinal", txtDataFinal.Text);
            context.Items.Add("CodEmpr", ddlEmpresa.SelectedValue);

            Server.Transfer("RelatorioQuantidadeUsuarioEmpresa_Action.aspx");
        }

        private void PopularEmpresa()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            EmpresaBLL empresaBLL = new EmpresaBLL();
            List<EmpresaDTO> listEmpresa = empresaBLL.RetornarEmpresas(new EmpresaDTO(), configuracaoDTO);

            // "0" is the value preselected in the company list.
            DropDownLists.PopularDropDownList(ddlEmpresa, listEmpresa, "0", "CodEmpr", "NReduzEmpr");
        }
    }
}
