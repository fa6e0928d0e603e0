/*
 * Lets a user whose session profile code is 1 create or edit one access profile, and sends anyone
 * else back to Perfils.aspx. The profile being edited comes from the "id" query string into the
 * codPerfil field. That value is re-read on every request, so the save handler sees the same value
 * the first load used, and 0 or no id means a new profile. On first load CarregarDados fills the
 * form from PerfilBLL. btnSalvar_Click gathers the form through PopularDados, inserts or updates,
 * and returns to the list when config.Erro stays empty.
 */
using Torrinia.BLL;
using Torrinia.DTO;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Perfil_Action : System.Web.UI.Page
    {
        //---------------------------------------------------------
        // Variaveis Globais
        //---------------------------------------------------------
        //

        int codPerfil = 0;

        //---------------------------------------------------------
        // Page Load
        //---------------------------------------------------------
        //
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToInt32 turns a missing session value into 0, so a session without a
                // profile is redirected like any profile other than 1; note that the codPerfil
                // field on this page holds the edited profile, not the user's.
                if (Convert.ToInt32(Session["CodPerfil"]) != 1)
                    Response.Redirect("Perfils.aspx");

                // The id is parsed on postbacks too, because page fields start at 0 on each
                // request; a non-numeric id throws a FormatException that the catch below shows in
                // the warning panel.
                if (Request.QueryString["id"] != null)
                    codPerfil = Convert.ToInt32(Request.QueryString["id"].ToString());

                //---------------------------------------------------------
                // IsPostBack
                //---------------------------------------------------------
                //
                if (!IsPostBack)
                {
                    // Loading only on the first request keeps the values the user typed from being
                    // overwritten by stored ones when the form posts back.
                    this.multiview.ActiveViewIndex = 0;
                    if (codPerfil != 0)
                        this.CarregarDados();
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        //---------------------------------------------------------
        // Métodos
        //---------------------------------------------------------
        //
        #region Métodos


        //------------------------------------------------------------
        //    Função para Popular os Dados
        //------------------------------------------------------------
        //
        private void PopularDados(PerfilDTO perfilDTO)
        {
            // DtHrCadPerfil gets the current time on every save, updates included, and the
            // dropdown's SelectedValue must be integer text; CodPerfil stays 0 for a new profile.
            perfilDTO.NomPerfil = txtNomePerfil.Text;
            perfilDTO.DtHrCadPerfil = DateTime.Now;
            perfilDTO.FlagAtivoPerfil = Convert.ToInt32(ddlPerfilAtivo.SelectedValue);
            perfilDTO.CodPerfil = codPerfil;
        }

        /// <summary>
        /// Fills the form with the stored profile whose code came in the query string.
        /// </summary>
        private void CarregarDados()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO config = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(config);

            // The profile code is set on both the config and the DTO before the query.
            config.CodPerfil = codPerfil;

            PerfilBLL perfilBLL = new PerfilBLL();
            PerfilDTO perfilDTO = new PerfilDTO();
            perfilDTO.CodPerfil = codPerfil;

            // Only the first returned row is used; an empty result makes the [0] index throw
            // ArgumentOutOfRangeException, which reaches the catch in Page_Load.
            perfilDTO = perfilBLL.RetornarTodosPerfils(perfilDTO, config)[0];

            // The date is shown as two-digit day, two-digit month and four-digit year separated by
            // slashes.
            this.txtDataCadastro.Text = perfilDTO.DtHrCadPerfil.ToString("dd/MM/yyyy");
            this.txtNomePerfil.Text = perfilDTO.NomPerfil;
            // The flag's text must match an item value in ddlPerfilAtivo, since DropDownList
            // throws when no item has the given SelectedValue.
            this.ddlPerfilAtivo.SelectedValue = perfilDTO.FlagAtivoPerfil.ToString();
        }

        #endregion

        //---------------------------------------------------------
        // Eventos
        //---------------------------------------------------------
        //
        #region Eventos


        //------------------------------------------------------------
        //    Evento para Salvar o Registro do Perfil
        //------------------------------------------------------------
        //
        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                //Instanciar a Classe Utils
                Utils utils = new Utils();
                ConfiguracaoDTO config = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(config);

                //Chamar o Método para Popular os Dados do Perfil
                PerfilDTO perfilDTO = new PerfilDTO();
                this.PopularDados(perfilDTO);

                //Instanciar a Classe de BLL para inserir/atualizar Perfil
                PerfilBLL perfilBLL = new PerfilBLL();
                // codPerfil, taken from the query string in Page_Load, decides between insert (0)
                // and update.
                if (codPerfil == 0)
                    perfilBLL.InserirPerfil(perfilDTO, config);
                else
                    perfilBLL.AtualizarPerfil(perfilDTO, config);

                //Condição para verificar se houve algum erro nas funções
                if (!String.IsNullOrEmpty(config.Erro))
                {
                    //Exibir a mensagem de erro na tela
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, config.Erro, false);
                    // Business-layer failures come back in config.Erro rather than as exceptions;
                    // returning keeps the user on the form with the typed values.
                    return;
                }
                else
                {
                    //Redirecionar para o arquivo Perfils
                    Response.Redirect("Perfils.aspx");
                }

            }
            catch (Exception ex)
            {
                //Exibir a mensagem de erro
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }



        #endregion

    }
}
