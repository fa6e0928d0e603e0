/*
 * Changes one user's password. On the first load with a nonzero id query value, Page_Load fetches
 * that user to show the employee name and stores the user code in the hidden field hfCodUsu. The
 * save handler reads the code back from that hidden field, not from the query string, and passes
 * it with the new password to UsuarioBLL.AlterarSenhaUsuario. It then shows the BLL's error text
 * or redirects to Usuarios.aspx. PopularDadosUsuario builds a fuller UsuarioDTO from an employee
 * record looked up by company and employee code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using Torrinia.BLL;

namespace Torrinia
{
    public partial class UsuarioAlterarSenha : System.Web.UI.Page
    {
        #region Variáveis

        /// <summary>
        /// Only codUsu is assigned here, from the id query value; the other fields start at 0 on
        /// each request.
        /// </summary>
        private int codEmpr, codFunc, codUsu, codPerfil;

        #endregion

        #region Eventos da página

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {


                //Recupera o código do usuário que será alterado
                if (Request.QueryString["id"] != null)
                {
                    codUsu = Convert.ToInt32(Request.QueryString["id"].ToString());
                }

                // With no id, or on a postback, neither the view index nor the form data is set by
                // this method.
                if (!IsPostBack && codUsu != 0)
                {
                    multiview.ActiveViewIndex = 0;

                    CarregarDados();
                }
            }
            catch (Exception ex)
            {
                // This also catches failures from CarregarDados, such as an empty user list or a
                // non-numeric id, and shows the exception text.
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }

        }

        #endregion

        #region Métodos da página

        private void CarregarDados()
        {
            //Instância o negócio e configuração
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            UsuarioDTO usuario = new UsuarioDTO();
            usuario.CodUsu = codUsu;
            
            // HasCodUsu is set before the query; indexing [0] throws when no user comes back, and
            // Page_Load's catch reports that.
            configuracaoDTO.HasCodUsu = true;
            usuario = new UsuarioBLL().RetornarUsuarios(usuario, configuracaoDTO)[0];
            txtNomeFuncionario.Text = usuario.NomeFuncionario;
            // Keeping the code in a hidden field lets the save postback find the user without
            // relying on the query string.
            hfCodUsu.Value = usuario.CodUsu.ToString();

        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {

            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);

                UsuarioDTO usuario = new UsuarioDTO();
                UsuarioBLL usuarioBLL = new UsuarioBLL();
                // If the page loaded without an id, the hidden field is empty and Convert.ToInt32
                // throws; the catch below shows that message.
                usuario.CodUsu = Convert.ToInt32(hfCodUsu.Value);
                usuario.SenhaUsu = txtNovaSenha.Text;
                // The user code is set both on the DTO and on the configuration object passed to
                // the BLL.
                configuracaoDTO.CodUsu = Convert.ToInt32(hfCodUsu.Value);

                usuarioBLL.AlterarSenhaUsuario(usuario, configuracaoDTO);

                //Verifica se houve erro no BLL
                //Mostra mensagem de erro
                if (!String.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true);
                    return;
                }
                else
                {
                    // Passing false means the redirect does not end the response, so the request
                    // finishes its page lifecycle normally instead of aborting the thread.
                    Response.Redirect("Usuarios.aspx", false);
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
            
        }

        /// <summary>
        /// Looks up the employee by codEmpr and codFunc and takes the first result, which throws if
        /// the list is empty. It copies the login, profile, inclusion date and the start and end
        /// addresses and coordinates into the DTO. It then sets the new password from the form and
        /// stamps the current time as the last update.
        /// </summary>
        private void PopularDadosUsuario(UsuarioDTO usuarioDTO)
        {
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            FuncionarioDTO funcionario = new FuncionarioDTO();
            funcionario.CodEmpr = codEmpr;
            funcionario.CodFunc = codFunc;
            funcionario = funcionarioBLL.RetornarTodosFuncionarios(funcionario, configuracaoDTO)[0];

            usuarioDTO.LoginUsu = funcionario.Usuario.LoginUsu; 
            usuarioDTO.Perfil = funcionario.Usuario.Perfil;
            usuarioDTO.SenhaUsu = txtNovaSenha.Text;
            usuarioDTO.DtHrUltimaAtualizacao = DateTime.Now;
            usuarioDTO.DtInclusaoUsu = funcionario.Usuario.DtInclusaoUsu;
            usuarioDTO.CodEmpr = codEmpr;
            usuarioDTO.LogradouroIni = funcionario.Usuario.LogradouroIni;
            usuarioDTO.LogradouroFim = funcionario.Usuario.LogradouroFim;
            usuarioDTO.LatitudeLogIni = funcionario.Usuario.LatitudeLogIni;
            usuarioDTO.LatitudeLogFim = funcionario.Usuario.LatitudeLogFim;
            usuarioDTO.LongitudeLogIni = funcionario.Usuario.LongitudeLogIni;
            usuarioDTO.LongitudeLogFim = funcionario.Usuario.LongitudeLogFim;

          
        }
        #endregion
    }
}
