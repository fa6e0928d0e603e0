/*
 * Code-behind for the page that creates or edits an employee together with its login user.
 * Page_Load reads the company and profile from Session and the employee id from the query string,
 * with id 0 meaning a new record. It rejects ids outside the caller's reach, then on the first
 * load fills the dropdowns and either loads the record or lists the companies. btnSalvar_Click
 * checks that the e-mail and phone are unique and that the chosen profile is allowed. It then
 * inserts the user and then the employee, or updates both. Changing the profile reloads the
 * supervisor candidates.
 */
using iTextSharp.text.pdf;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public partial class Usuario_Action : System.Web.UI.Page
    {
        /// <summary>
        /// These fields are set again by every Page_Load, because each request builds a new page
        /// instance. A codFunc of 0 means a new employee is being created.
        /// </summary>
        int codEmpr = 0;
        int codFunc = 0;
        int codPerfil = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing CodEmpr makes ToString throw, which the catch shows as a message. A
                // missing CodPerfil becomes 0, because Convert.ToInt32 returns 0 for null.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"]);
                if (Request.QueryString["id"] != null)
                    codFunc = Convert.ToInt32(Request.QueryString["id"].ToString());
                if (codFunc != 0 && !FuncionarioPermitido())
                    Response.Redirect("Usuarios.aspx");

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    if (codFunc == 1)
                    {
                        pnlCodEmpr.Visible = false;
                    }
                    // Both lists are filled before CarregarDados, so its SelectedValue assignments
                    // find the items they select.
                    PopularPerfil();
                    PopularCargos();

                    // The company dropdown stays visible only for new employees.
                    // PopularDadosUsuario and PopularDadosFuncionario read ddlEmpresa only while
                    // pnlCodEmpr is visible; otherwise they use the session company.
                    if (codFunc != 0)
                    {
                        CarregarDados();
                        pnlCodEmpr.Visible = false;
                    }
                    else
                    {
                        Utils utils = new Utils();
                        ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                        utils.PopularDadosConfiguracao(configuracaoDTO);
                        configuracaoDTO.CodEmpr = 0;

                        EmpresaBLL empresaBLL = new EmpresaBLL();
                        ddlEmpresa.DataSource = empresaBLL.RetornarEmpresas(new EmpresaDTO(), configuracaoDTO);
                        ddlEmpresa.DataValueField = "CodEmpr";
                        ddlEmpresa.DataTextField = "NReduzEmpr";
                        ddlEmpresa.DataBind();
                    }
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }

        }

        private void PopularDadosUsuario(UsuarioDTO usuarioDTO)
        {
            usuarioDTO.LoginUsu = txtEmail.Text;
            PerfilDTO perfilDTO = new PerfilDTO();
            // The profile stays 1 when a profile-1 caller edits employee 1 or 7 and leaves the
            // dropdown at "0". In every other case the dropdown value is used as it stands.
            if (codPerfil == 1 && (codFunc == 1 || codFunc == 7) && ddlPergil.SelectedValue == "0")
                perfilDTO.CodPerfil = 1;
            else
                perfilDTO.CodPerfil = Convert.ToInt32(ddlPergil.SelectedValue);
            usuarioDTO.Perfil = perfilDTO;
            usuarioDTO.SenhaUsu = txtSenha.Text;
            // This is set to the current time on edits as well as inserts.
            usuarioDTO.DtInclusaoUsu = DateTime.Now;
            usuarioDTO.CodEmpr = pnlCodEmpr.Visible ? Convert.ToInt32(ddlEmpresa.SelectedValue) : codEmpr;
            usuarioDTO.LogradouroIni = txtLogradouroInicial.Text;
            usuarioDTO.LatitudeLogIni = txtLatitudeIni.Text;
            usuarioDTO.LongitudeLogIni = txtLongitudeIni.Text;
            usuarioDTO.LogradouroFim = txtLogradouroFim.Text;
            usuarioDTO.LatitudeLogFim = txtLatitudeFim.Text;
            usuarioDTO.LongitudeLogFim = txtLongitudeFim.Text;
        }

        private void PopularDadosFuncionario(FuncionarioDTO funcionarioDTO)
        {
            funcionarioDTO.NomeFunc = txtNomeFuncionario.Text;
            if (pnlCodEmpr.Visible)
                funcionarioDTO.CodEmpr = Convert.ToInt32(ddlEmpresa.SelectedValue);
            else
                funcionarioDTO.CodEmpr = codEmpr;
            funcionarioDTO.DtHrCadFunc = DateTime.Now;
            funcionarioDTO.CpfFunc = txtCpfCnpj.Text;
            CargoDTO cargoDTO = new CargoDTO();
            cargoDTO.CodCargo = Convert.ToInt32(ddlCargo.SelectedValue);
            funcionarioDTO.Cargo = cargoDTO;
            // An empty supervisor or active selection makes Convert.ToInt32 throw FormatException,
            // which btnSalvar_Click's catch shows as a message.
            funcionarioDTO.CodGestorFunc = Convert.ToInt32(ddlSupervisor.SelectedValue);
            funcionarioDTO.FlagAtivoFunc = Convert.ToInt32(ddlAtivo.SelectedValue);
            // Parentheses, spaces and hyphens are stripped, so "(11) 98765-4321" is stored as
            // "11987654321". The phone check in btnSalvar_Click compares against this form.
            funcionarioDTO.Tel1Func = txtCelular.Text.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "").Trim();
            funcionarioDTO.CodFunc = codFunc;
        }

        private void PopularPerfil()
        {
            Utils utilitarios = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utilitarios.PopularDadosConfiguracao(configuracaoDTO);

            // Only profile 4 sets the extra configuration flags. Profile 1 queries with CodPerfil
            // 0, and every other profile queries with its own code.
            if (codPerfil == 4)
            {
                configuracaoDTO.HasPopulatePerfil = true;
                configuracaoDTO.CodPerfil = codPerfil;
            }

            PerfilBLL perfilBLL = new PerfilBLL();
            PerfilDTO perfilDTO = new PerfilDTO();
            if (codPerfil == 1)
                perfilDTO.CodPerfil = 0;
            else
                perfilDTO.CodPerfil = codPerfil;

            DropDownLists.PopularDropDownList(ddlPergil, perfilBLL.RetornarTodosPerfils(perfilDTO, configuracaoDTO), "", "CodPerfil", "NomPerfil");
        }

        private void PopularCargos()
        {
            Utils utilitarios = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utilitarios.PopularDadosConfiguracao(configuracaoDTO);
            // The cargo list is limited to the session company through the configuration.
            configuracaoDTO.CodEmpr = codEmpr;

            CargoBLL cargoBLL = new CargoBLL();

            DropDownLists.PopularDropDownList(ddlCargo, cargoBLL.RetornarTodosCargos(new CargoDTO(), configuracaoDTO), "", "CodCargo", "NomeCargo");
        }

        // o funcionário deve ser um dos que Usuarios.aspx lista para o usuário: os da empresa, os subordinados do supervisor, o próprio operador
        private bool FuncionarioPermitido()
        {
            Utils utilitarios = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utilitarios.PopularDadosConfiguracao(configuracaoDTO);

            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            funcionarioDTO.CodEmpr = codEmpr;
            funcionarioDTO.CodFunc = codFunc;
            // Profile 3 adds its own session CodFunc as the manager filter, so only its
            // subordinates match. Profile 4 is refused without a query unless the id is its own.
            // Other profiles filter by company and id only. The result is true when at least one
            // row comes back.
            if (codPerfil == 3)
                funcionarioDTO.CodGestorFunc = Convert.ToInt32(Session["CodFunc"]);
            else if (codPerfil == 4 && codFunc != Convert.ToInt32(Session["CodFunc"]))
                return false;

            return new FuncionarioBLL().RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO).Count > 0;
        }

        private void CarregarDados()
        {
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            Utils utilitarios = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utilitarios.PopularDadosConfiguracao(configuracaoDTO);

            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            funcionarioDTO.CodEmpr = codEmpr;
            funcionarioDTO.CodFunc = codFunc;

            // Every id that reaches this point passed FuncionarioPermitido, whose query used at
            // least these filters, so index 0 finds a row. If no row comes back, the exception is
            // shown by Page_Load's catch.
            funcionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO)[0];
            txtNomeFuncionario.Text = funcionarioDTO.NomeFunc;
            txtDataCadastro.Text = funcionarioDTO.DtHrCadFunc.ToString("dd/MM/yyyy");

            txtCpfCnpj.Text = funcionarioDTO.CpfFunc;
            ddlCargo.SelectedValue = funcionarioDTO.Cargo.CodCargo.ToString();
            ddlSupervisor.SelectedValue = funcionarioDTO.CodGestorFunc.ToString();
            ddlAtivo.SelectedValue = funcionarioDTO.FlagAtivoFunc.ToString();
            txtCelular.Text = Help.FormatarTelefone(funcionarioDTO.Tel1Func);
            ddlPergil.SelectedValue = funcionarioDTO.Usuario.Perfil.CodPerfil.ToString();
            txtEmail.Text = funcionarioDTO.Usuario.LoginUsu;
            // The user id is kept in a hidden field so that btnSalvar_Click can update the same
            // user on postback.
            hfCodUsu.Value = funcionarioDTO.Usuario.CodUsu.ToString();
            txtLogradouroInicial.Text = funcionarioDTO.Usuario.LogradouroIni;
            txtLatitudeIni.Text = funcionarioDTO.Usuario.LatitudeLogIni;
            txtLongitudeIni.Text = funcionarioDTO.Usuario.LongitudeLogIni;
            txtLongitudeFim.Text = funcionarioDTO.Usuario.LongitudeLogFim;
            txtLatitudeFim.Text = funcionarioDTO.Usuario.LatitudeLogFim;
            txtLogradouroFim.Text = funcionarioDTO.Usuario.LogradouroFim;

            // The current manager's record is looked up by id. If it is not found, for example
            // when CodGestorFunc is 0, ddlSupervisor keeps its existing items.
            FuncionarioDTO funcionarioSuperiorDTO = new FuncionarioDTO();
            funcionarioSuperiorDTO.CodEmpr = codEmpr;
            funcionarioSuperiorDTO.CodFunc = funcionarioDTO.CodGestorFunc;
            List<FuncionarioDTO> lstFuncionario = funcionarioBLL.RetornarTodosFuncionarios(funcionarioSuperiorDTO, configuracaoDTO);
            if (lstFuncionario.Count > 0)
            {
                funcionarioSuperiorDTO = funcionarioBLL.RetornarTodosFuncionarios(funcionarioSuperiorDTO, configuracaoDTO)[0];
                // With the supervisor's own id, manager id and user id zeroed, the DTO becomes the
                // filter for the third query. Its result fills ddlSupervisor with the current
                // manager preselected.
                funcionarioSuperiorDTO.CodFunc = 0;
                funcionarioSuperiorDTO.CodGestorFunc = 0;
                funcionarioSuperiorDTO.Usuario.CodUsu = 0;

                DropDownLists.PopularDropDownList(ddlSupervisor, funcionarioBLL.RetornarTodosFuncionarios(funcionarioSuperiorDTO, configuracaoDTO), funcionarioDTO.CodGestorFunc.ToString(), "CodFunc", "NomeFunc");
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utilitarios = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utilitarios.PopularDadosConfiguracao(configuracaoDTO);

                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                List<FuncionarioDTO> funcionarios = new List<FuncionarioDTO>();

                // The whole employee list is loaded and filtered in memory. The e-mail match is
                // trimmed and case-sensitive, and only the first match is compared.
                funcionarios = funcionarioBLL.RetornarTodosFuncionarios(new FuncionarioDTO(), configuracaoDTO);
                funcionarios = funcionarios.Where(email => email.Usuario.LoginUsu.Trim() == txtEmail.Text.Trim()).ToList();

                if (funcionarios.Count > 0)
                {
                    int codFuncionario = funcionarios[0].CodFunc;

                    // A match is allowed only when it is the record being edited. For a new record
                    // (codFunc 0), any match is refused.
                    if (codFuncionario != codFunc)
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "O e-mail informado já existe! Por favor, digite outro e-mail.", true);
                        return;
                    }
                }


                funcionarios = funcionarioBLL.RetornarTodosFuncionarios(new FuncionarioDTO(), configuracaoDTO);

                // Stored phones have parentheses and hyphens removed, and the typed phone also
                // loses spaces. "(11) 98765-4321" typed and "11987654321" stored therefore match.
                // The record being edited is excluded so that it can keep its own number.
                funcionarios = funcionarios.Where(telefone => telefone.CodFunc != codFunc &&
                    telefone.Tel1Func.Replace("(", "").Replace(")", "").Replace("-", "").Trim() ==
                    txtCelular.Text.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Trim()).ToList();

                if (funcionarios.Count > 0)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "O DDD e número de celular informado já existe! Por favor, digite outro número.", true);
                    return;
                }

                // Profile hierarchy: profile 1 may assign any profile. Profile 2 may not assign 1
                // or 2, profile 3 may not assign 1, 2 or 3, and profile 4 may assign only 4. A "0"
                // selection passes the profile 2 and 3 checks.
                int perfil = Convert.ToInt32(ddlPergil.SelectedValue);
                if (codPerfil == 1)
                {
                }
                else if (codPerfil == 2)
                {
                    if (perfil == 2 || perfil == 1)
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Não permitido o cadastro desse usuário. O gerente pode cadastrar um supervisor ou um operador. Verifique o perfil colocado.", true);
                        return;
                    }
                }
                else if (codPerfil == 3)
                {
                    if (perfil == 3 || perfil == 2 || perfil == 1)
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Não permitido o cadastro desse usuário. O supervisor pode cadastrar um operador. Verifique o perfil colocado.", true);
                        return;
                    }
                }
                else if (codPerfil == 4)
                {
                    if (perfil != 4) //apenas o perfil operador pode ser usado por esse usuário.
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Não permitido o cadastro desse usuário. O operador não pode cadastrar nenhum tipo de usuário.", true);
                        return;
                    }
                }

                // A fresh configuration is built, so the Erro and CodUsu read after the writes
                // come only from the calls below.
                utilitarios = new Utils();
                configuracaoDTO = new ConfiguracaoDTO();
                utilitarios.PopularDadosConfiguracao(configuracaoDTO);

                UsuarioDTO usuarioDTO = new UsuarioDTO();
                PopularDadosUsuario(usuarioDTO);

                FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                PopularDadosFuncionario(funcionarioDTO);

                funcionarioBLL = new FuncionarioBLL();

                UsuarioBLL usuarioBLL = new UsuarioBLL();

                if (codFunc == 0)
                {
                    // The user is inserted first. Its new CodUsu comes back through
                    // configuracaoDTO.CodUsu and is attached before the employee is inserted. When
                    // the user insert sets Erro, the employee is not inserted, and the message is
                    // shown here and again below.
                    usuarioBLL.InserirUsuario(usuarioDTO, configuracaoDTO);
                    if (string.IsNullOrEmpty(configuracaoDTO.Erro))
                    {
                        usuarioDTO.CodUsu = configuracaoDTO.CodUsu;
                        funcionarioDTO.Usuario = usuarioDTO;
                        funcionarioBLL.InserirFuncionario(funcionarioDTO, configuracaoDTO);
                    }
                    else
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                    }

                }
                else
                {
                    // On edit the user and employee are both updated, and the second call runs
                    // even if the first sets Erro.
                    usuarioDTO.CodUsu = Convert.ToInt32(hfCodUsu.Value);
                    funcionarioDTO.Usuario = usuarioDTO;
                    usuarioBLL.AlterarDadosUsuario(usuarioDTO, configuracaoDTO);
                    funcionarioBLL.AlterarFuncionario(funcionarioDTO, configuracaoDTO);
                }

                // The redirect back to the list happens only when no step reported an error.
                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true);
                }
                else
                    Response.Redirect("Usuarios.aspx");
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }

        }

        protected void ddlPergil_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The placeholder "0" returns early and leaves the supervisor list unchanged.
            if (ddlPergil.SelectedValue.Equals("0")) return;

            Utils utilitarios = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utilitarios.PopularDadosConfiguracao(configuracaoDTO);

            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            funcionarioDTO.CodEmpr = codEmpr;
            string selectedValue = ddlPergil.SelectedValue;
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            // Supervisor candidates are the company's employees whose profile is one step up:
            // selecting 2 lists profile 1, 3 lists 2, and 4 lists 3. Any other value leaves
            // Usuario unset, so the query filters by company only.
            switch (selectedValue)
            {
                case "2":
                    funcionarioDTO.Usuario = new UsuarioDTO();
                    funcionarioDTO.Usuario.Perfil = new PerfilDTO();
                    funcionarioDTO.Usuario.Perfil.CodPerfil = 1;
                    break;
                case "3":
                    funcionarioDTO.Usuario = new UsuarioDTO();
                    funcionarioDTO.Usuario.Perfil = new PerfilDTO();
                    funcionarioDTO.Usuario.Perfil.CodPerfil = 2;
                    break;
                case "4":
                    funcionarioDTO.Usuario = new UsuarioDTO();
                    funcionarioDTO.Usuario.Perfil = new PerfilDTO();
                    funcionarioDTO.Usuario.Perfil.CodPerfil = 3;
                    break;
            }

            DropDownLists.PopularDropDownList(ddlSupervisor, funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO), "0", "CodFunc", "Nomefunc");
        }

    }
}
