using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System.Web;

namespace Torrinia
{
    public partial class Tarefas : System.Web.UI.Page
    {
        private int codEmpr = 0, codPerfil = 0,codFunc = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Convert.ToInt32 on a null object returns 0, so a missing session value leaves the
            // code at 0 instead of throwing.
            codEmpr = Convert.ToInt32(Session["CodEmpr"]);
            codPerfil = Convert.ToInt32(Session["CodPerfil"]);
            codFunc = Convert.ToInt32(Session["CodFunc"]);

            if (!IsPostBack)
            {
                multiview.ActiveViewIndex = 0;

                Utils util = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                util.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodEmpr = codEmpr;
                
                FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                funcionarioDTO.CodEmpr = codEmpr;
                int codFuncGestor = 0;

                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                List<FuncionarioDTO> lstFuncionarioDTO = new List<FuncionarioDTO>();
                lstFuncionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO);

                if (codPerfil == 3) //Regra para COORDENADORES. Visualiza: Sub-ordinado direto + Sub-Ordinado Secundário 
                {
                    if (lstFuncionarioDTO.Count > 0)
                    {
                        // Direct subordinates are the employees whose CodGestorFunc equals the
                        // logged-in employee's code.
                        List<FuncionarioDTO> lstfilter = lstFuncionarioDTO.Where(Subordinado => Subordinado.CodGestorFunc == codFunc).ToList();

                        // If there are no direct subordinates, the full company list stays in
                        // place.
                        if (lstfilter.Count > 0)
                        {
                            // The loop runs over a copy of the direct subordinates, so rows
                            // appended inside it are not expanded again and the result stops at
                            // two levels. For each subordinate, the shared funcionarioDTO gets
                            // CodGestorFunc set to that subordinate's code, and whatever the
                            // lookup returns is appended; nothing removes duplicates.
                            foreach (FuncionarioDTO direto in lstfilter.ToList())
                            {
                                codFuncGestor = direto.CodFunc;
                                funcionarioDTO.CodGestorFunc = codFuncGestor;
                                lstfilter = lstfilter.Concat(funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO)).ToList();
                            }
                            if (lstfilter.Count>0)
                                lstFuncionarioDTO = lstfilter;
                        }
                    }
                }
                if (codPerfil == 4) //Regra para GESTORES/Gerencimanto. Visualiza apenas seus sub-ordinados diretos.
                {
                    if (lstFuncionarioDTO.Count > 0)
                        lstFuncionarioDTO = lstFuncionarioDTO.Where(Subordinado => Subordinado.CodGestorFunc == codFunc).ToList();
                }

                ddlPerfil.AppendDataBoundItems = true;
                ddlPerfil.Items.Clear();
                ddlPerfil.Items.Add(new ListItem("Todos", "0"));
                ddlPerfil.DataSource = lstFuncionarioDTO;
                ddlPerfil.DataTextField = "NomeFunc";
                ddlPerfil.DataValueField = "CodFunc";
                ddlPerfil.DataBind();
                // Setting SelectedValue after binding requires codFunc to be among the bound items
                // for profile 5.
                ddlPerfil.SelectedValue = (codPerfil==5) ? codFunc.ToString() : "0";
                ddlPerfil.Enabled =  !(codPerfil == 5);

                if (codPerfil != 5)
                {
                    pnlBuscaPerfil.Visible = true;
                }
                else
                {
                    pnlBuscaPerfil.Visible = false;
                }

                ltlCalendario.Text = "<iframe id=\"frame\" src=\"Calendario.aspx\" style=\"background-color: transparent; border: none; height: 800px; width: 100%\"></iframe>";
            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            int codParametro = 0;
            string queryString = string.Empty;

            if (codPerfil == 1 || codPerfil == 2 || codPerfil == 6)
            {
                codParametro = Convert.ToInt32(ddlPerfil.SelectedValue);
                queryString = "?CodFunc=" + codParametro.ToString();
            }

            // With no query string, Tarefa_Action.aspx is opened without an employee code.
            Response.Redirect("Tarefa_Action.aspx" + queryString.Trim());
        }

        protected void ddlPerfil_SelectedIndexChanged(object sender, EventArgs e)
        {
            ltlCalendario.Text = "<iframe id=\"frame\" src=\"Calendario.aspx?p=" + ddlPerfil.SelectedValue + "\" style=\"background-color: transparent; border: none; height: 800px; width: 100%\"></iframe>";
        }
}
}
