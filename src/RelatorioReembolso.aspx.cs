/*
 * Filter page for the reimbursement report. It reads company, profile and employee from the
 * session and lists the company's employees, only the user's own team for profile 4. Profiles
 * above 4 do not see the employee choice. Generating decides whose reimbursements to report and
 * passes that code, the dates and the company to RelatorioReembolso_Action.aspx through
 * HttpContext.Items and Server.Transfer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.DTO;
using Torrinia.BLL;
using Torrinia.Utilitarios;
using System.Data.SqlTypes;
using Torrinia.App_Code;

namespace Torrinia
{
    public partial class RelatorioReembolso : System.Web.UI.Page
    {
        private int codEmpr = 0;
        private int codPerfil = 0;
        private int codFunc = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());

                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());

                codFunc = Convert.ToInt32(Session["CodFunc"].ToString());

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    CarregarDadosFuncionario();

                    if (codPerfil > 4)
                        pnlFUncionario.Visible = false;
                }
            }
            catch (Exception ee)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ee.Message, true);
            }
        }

        protected void btnGerar_Click(object sender, EventArgs e)
        {
            string codFuncionario = string.Empty;

            HttpContext context = HttpContext.Current;

            context.Items.Add("DataInicial", txtDataInicial.Text);
            context.Items.Add("DataFinal", txtDataFinal.Text);

            // Profile 1 always uses the dropdown, even its "0" choice. Profiles up to 4 use it
            // only when an employee is chosen, and otherwise the user's own code is sent. For
            // example, profile 4 leaving "0" reports on itself, and profile 6 always does.
            if (codPerfil == 1 || (codPerfil <= 4 && !ddlFuncionario.SelectedValue.Equals("0")))
                codFuncionario = ddlFuncionario.SelectedValue;
            else
                codFuncionario = codFunc.ToString();
            context.Items.Add("CodFunc", codFuncionario);
            // CodEmpr is stored as an int while the other keys are strings; the action page reads
            // all of them with ToString.
            context.Items.Add("CodEmpr", codEmpr);

            Server.Transfer("RelatorioReembolso_Action.aspx");
        }

        private void CarregarDadosFuncionario()
        {
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();

            // For profile 4 the list is limited to employees whose manager is the current user;
            // other profiles list the whole company.
            if (codPerfil == 4) // gestor
                funcionarioDTO.CodGestorFunc = codFunc;
            funcionarioDTO.CodEmpr = codEmpr;

            DropDownLists.PopularDropDownList(ddlFuncionario, funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO), "0", "CodFunc", "NomeFunc");

        }
    }
}
