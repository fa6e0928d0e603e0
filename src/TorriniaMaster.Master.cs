/*
 * Master page that, on the first load, requires CodEmpr, CodPerfil and CodFunc in session and
 * otherwise redirects to Login.aspx. It copies them into hidden fields, shows the employee name
 * and login, and fills the company selector, which only profiles 1 and 6 may change. Picking
 * another company writes it to session and reloads the matching list page, so content pages pick
 * up the new company code. RetornarPaginaPrincipal chooses the home page by profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class TorriniaMaster : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Session["CodEmpr"] != null && Session["CodPerfil"] != null && Session["CodFunc"] != null)
                {
                    hfCodEmpr.Value = Session["CodEmpr"].ToString();
                    hfCodPerfil.Value = Session["CodPerfil"].ToString();
                    hfCodFunc.Value = Session["CodFunc"].ToString();
                    
                    FuncionarioBLL funcionarioBLL = new FuncionarioBLL();

                    Utils util = new Utils();
                    ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                    util.PopularDadosConfiguracao(configuracaoDTO);

                    FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                    funcionarioDTO.CodEmpr = Convert.ToInt32(hfCodEmpr.Value);
                    funcionarioDTO.CodFunc = Convert.ToInt32(hfCodFunc.Value);
                    UsuarioDTO usuarioDTO = new UsuarioDTO();
                    usuarioDTO.CodUsu = 0;
                    funcionarioDTO.Usuario = usuarioDTO;

                    // The lookup gets the company and employee codes with a user code of 0. The
                    // first returned row, if there is one, replaces the filter DTO.
                    IList<FuncionarioDTO> funcionarios = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO);

                    if (funcionarios.Count > 0)
                        funcionarioDTO = funcionarios[0];

                    // If nothing came back, the filter DTO is shown instead; it still carries the
                    // Usuario set above, so Usuario is not null here.
                    lblFuncionarioUsuario.Text =   funcionarioDTO.NomeFunc + " - " + funcionarioDTO.Usuario.LoginUsu;

                    EmpresaBLL empresaBLL = new EmpresaBLL();
                    EmpresaDTO empresaDTO = new EmpresaDTO();
                    if (hfCodPerfil.Value.Equals("1"))
                    { 
                        // Profile 1 sends company code 0 to RetornarEmpresas, while every other
                        // profile sends its own company.
                        empresaDTO.CodEmpr = 0; 
                    }
                    else
                    {
                        empresaDTO.CodEmpr = funcionarioDTO.CodEmpr;
                    }
                    
                    empresaDTO.FlagAtivoEmpr = 1;
                    ddlEmpresa.DataSource = empresaBLL.RetornarEmpresas(empresaDTO,configuracaoDTO);
                    ddlEmpresa.DataValueField = "CodEmpr";
                    ddlEmpresa.DataTextField = "NReduzEmpr";
                    ddlEmpresa.DataBind();
                    // Setting SelectedValue throws if the session company is not among the
                    // returned companies.
                    ddlEmpresa.SelectedValue = hfCodEmpr.Value;

                    if (!hfCodPerfil.Value.Equals("1") && !hfCodPerfil.Value.Equals("6"))
                    {
                        ddlEmpresa.Enabled = false;
                    }
                    
                }
                else
                    Response.Redirect("Login.aspx");
            }
        }

        protected void ddlEmpresa_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The company is stored as the selected string, and content pages convert it with
            // Convert.ToInt32.
            Session["CodEmpr"] = ddlEmpresa.SelectedValue; 
            string nomePagina = Request.Path.Substring(Request.Path.LastIndexOf("/") + 1);

            // Detail pages end in "_Action", and the suffix is dropped to return to the list page.
            // For example, "Cliente_Action.aspx" becomes "Cliente.aspx", or "Clientes.aspx" if
            // that file does not exist, and "TipoCliente_Action.aspx" can end up as
            // "TiposClientes.aspx".
            if (nomePagina.Contains("_Action"))
            {
                nomePagina = nomePagina.Replace("_Action", "");
                if (!System.IO.File.Exists(Server.MapPath(nomePagina)))
                    nomePagina = nomePagina.Replace("TipoCliente", "TiposCliente").Replace(".aspx", "s.aspx");
            }

            Response.Redirect(nomePagina.Trim()); 
        }

        protected string RetornarPaginaPrincipal(string perfil)
        {
            if (perfil == "1")
            {
                // ResolveUrl("~/") gives the application root, such as "/" or "/app/", so the link
                // works from any folder.
                return ResolveUrl("~/") + "MapaClientes.aspx";
            }
            else
            {
                return ResolveUrl("~/") + "Tarefas.aspx";
            }
        }
    }
}
