/*
 * Collects the task report filters (date range, client, employee, finished status) and passes them
 * to RelatorioTarefa_Action.aspx within the same request. On every request Page_Load reads the
 * company, profile and employee codes from session, because btnGerar_Click needs them on the
 * postback. On the first load it also fills the employee list (except for profile 5) and the
 * client list. btnGerar_Click puts the filters into HttpContext.Items and then calls
 * Server.Transfer, so the target page runs in this same request and reads the same Items.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System.Web;

namespace Torrinia
{
    public partial class RelatorioTarefa : System.Web.UI.Page
    {
        private int codEmpr = 0, codPerfil = 0, codFunc = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // ToString on a missing session value throws NullReferenceException. The catch
                // below turns it into the on-page message, and both lists stay empty.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());
                codFunc = Convert.ToInt32(Session["CodFunc"].ToString());

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    // Profile 5 gets no employee choice, and btnGerar_Click uses the session
                    // employee code in its place.
                    if (codPerfil != 5)
                        CarregarDadosFuncionario();
                    else
                        pnlFUncionario.Visible = false;

                    CarregarDadosClientes();
                }
            }
            catch (Exception exp)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, exp.Message, true);
            }
        }

        protected void btnGerar_Click(object sender, EventArgs e)
        {
            HttpContext current = HttpContext.Current;
            current.Items.Add("DataInicial", txtDataInicial.Text);
            current.Items.Add("DataFinal", txtDataFinal.Text);
            current.Items.Add("Cliente", ddlClientes.SelectedValue);
            current.Items.Add("CodEmpr", codEmpr);
            current.Items.Add("Status", rblFinalizada.SelectedValue);

            string codFuncionario = "";
            // Same profile test as Page_Load: for profile 5, ddlFuncionario was never filled, so
            // its value is ignored here.
            if (codPerfil == 5) 
                codFuncionario = codFunc.ToString();
            else
                codFuncionario = ddlFuncionario.SelectedValue;

            current.Items.Add("CodFunc", codFuncionario);

            Server.Transfer("RelatorioTarefa_Action.aspx");
        }

        private void CarregarDadosFuncionario()
        {
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            Utils util = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            util.PopularDadosConfiguracao(configuracaoDTO);

            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            // Profile 4 passes its own code as CodGestorFunc in the lookup filter; other profiles
            // leave it unset.
            if (codPerfil == 4) 
                funcionarioDTO.CodGestorFunc = codFunc;
            funcionarioDTO.CodEmpr = codEmpr;

            DropDownLists.PopularDropDownList(ddlFuncionario, funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO), "0", "CodFunc", "NomeFunc");
        }


        private void CarregarDadosClientes()
        {
            ClienteBLL clienteBLL = new ClienteBLL();
            Utils util = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            util.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;

            DropDownLists.PopularDropDownList(ddlClientes, clienteBLL.RetornarTodosClientes(configuracaoDTO), "0", "CodCli", "NReduzCli");
        }
}
}
