/*
 * Logs a user in by e-mail and password. It then loads the matching employee record and stores the
 * company, employee, profile and user codes in session, where the other pages read them back with
 * Convert.ToInt32. It redirects according to the profile.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {

                if (!IsPostBack)
                {
                    // These are HTML attributes, so the browser asks for both fields before
                    // submitting.
                    txtEmail.Attributes.Add("placeholder", "Digite o e-mail");
                    txtEmail.Attributes.Add("required", "required");

                    txtSenha.Attributes.Add("placeholder", "Digite a senha");
                    txtSenha.Attributes.Add("required", "required");
                }
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro.Message, true);
            }
        }

        protected void btnEntrar_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);

                UsuarioDTO usuarioDTO = new UsuarioDTO();
                usuarioDTO.LoginUsu = txtEmail.Text;
                usuarioDTO.SenhaUsu = txtSenha.Text;

                UsuarioBLL usuarioBLL = new UsuarioBLL();
                // The result comes back on configuracaoDTO: CodUsu and CodEmpr are filled on
                // success, and both zero means the login failed.
                usuarioBLL.ValidarLoginUsuario(usuarioDTO, configuracaoDTO);

                if (configuracaoDTO.CodUsu == 0 && configuracaoDTO.CodEmpr == 0)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "O login está incorreto. Verique se os dados de usuário e senha estão corretos.", false);
                }
                else
                {
                    FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                    FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                    funcionarioDTO.CodEmpr = configuracaoDTO.CodEmpr;
                    usuarioDTO.CodUsu = configuracaoDTO.CodUsu;
                    funcionarioDTO.Usuario = usuarioDTO;
                    // Looks up the employee by company and user and takes the first match. An
                    // empty result throws, and the catch shows the message.
                    funcionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO)[0];
                    // CodEmpr and CodFunc are stored as strings, while CodPerfil and CodUsu are
                    // stored as they came back.
                    Session["CodEmpr"] = funcionarioDTO.CodEmpr.ToString();
                    Session["CodFunc"] = funcionarioDTO.CodFunc.ToString();
                    Session["CodPerfil"] = funcionarioDTO.Usuario.Perfil.CodPerfil;
                    Session["CodUsu"] = usuarioDTO.CodUsu;
                    // Profile 1 goes to MapaClientes.aspx and every other profile goes to
                    // Tarefas.aspx.
                    if (funcionarioDTO.Usuario.Perfil.CodPerfil == 1)
                        Response.Redirect("MapaClientes.aspx");
                    else
                        Response.Redirect("Tarefas.aspx");
                }
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro.Message, true);
            }
        }
    }
}
