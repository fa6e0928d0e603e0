/*
 * Lists the company's access profiles in a pageable grid with a name search, and links to
 * Perfil_Action.aspx for creating, editing and deleting. The company code and the user's own
 * profile code come from the session on each request. Only profile 1 gets the grid loaded, the
 * include button, searching and deleting. Because the grid's DataSource is not kept between
 * postbacks, every handler that binds first rebuilds it through PreencherGridView or
 * PreencherGridViewPesquisa and then calls DataBind.
 */
using Torrinia.BLL;
using Torrinia.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Perfils : System.Web.UI.Page
    {
        //---------------------------------------------------------
        // Variaveis Globais
        //---------------------------------------------------------
        //

        int codEmpr = 0;
        /// <summary>
        /// Here codPerfil is the signed-in user's profile from the session, unlike
        /// Perfil_Action.aspx, where the same name holds the profile being edited.
        /// </summary>
        int codPerfil = 0;

        //---------------------------------------------------------
        // Page Load
        //---------------------------------------------------------
        //
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing CodEmpr makes ToString throw a NullReferenceException, shown by the
                // catch below, while a missing CodPerfil converts to 0.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"]);


                //---------------------------------------------------------
                // IsPostBack
                //---------------------------------------------------------
                //
                if (!IsPostBack)
                {
                    this.multiview.ActiveViewIndex = 0;

                    // Users of any other profile get an empty grid and no include button.
                    if (codPerfil == 1)
                    {
                        this.CarregarDados();
                    }
                    else
                    {
                        this.btnIncluir.Enabled = false;
                        this.btnIncluir.Visible = false;
                    }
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

        //---------------------------------------------------------
        // Carregar Dados
        //---------------------------------------------------------
        //
        private void CarregarDados()
        {
            // DataSource must be set before DataBind, so the fill always comes first.
            this.PreencherGridView();
            this.grdPerfils.DataBind();
        }

        #endregion

        //---------------------------------------------------------
        // Eventos
        //---------------------------------------------------------
        //
        #region Eventos

        //---------------------------------------------------------
        // Evento btnIncluir Click
        //---------------------------------------------------------
        //
        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            //Redirecionar para página de inclusão de Perfil
            Response.Redirect("Perfil_Action.aspx");
        }

        //------------------------------------------------------------
        //    Evento para Alterar o registro do Perfil
        //------------------------------------------------------------
        //
        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            //Estáb ase na responsável por carregar o valor de id do registro a ser atualizado
            ImageButton imgBtn = (ImageButton)sender;

            //Redirecionar para o arquivo Perfil_Action
            Response.Redirect("Perfil_Action.aspx?id=" + imgBtn.CommandArgument);
        }

        //------------------------------------------------------------
        //    Evento para Deletar o registro do Perfil
        //------------------------------------------------------------
        //
        protected void grdPerfils_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                // The check is repeated here because this handler runs on postback independently
                // of what Page_Load showed; other profiles get a message and nothing is deleted.
                if (codPerfil != 1)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false);
                    return;
                }

                Utils utils = new Utils();
                ConfiguracaoDTO config = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(config);

                //Pegar a linha que está representada e o índice de exclusão
                GridViewRow rows = grdPerfils.Rows[e.RowIndex];
                // The row is picked by e.RowIndex, and the record's code is read from the
                // CommandArgument of the imgDeletar button in that row.
                ImageButton imgID = (ImageButton)rows.FindControl("imgDeletar");

                // The code is placed on the config and also on the PerfilDTO passed to
                // DeletarPerfil.
                config.CodPerfil = Convert.ToInt32(imgID.CommandArgument);
                PerfilBLL perfilBLL = new PerfilBLL();
                perfilBLL.DeletarPerfil(new PerfilDTO()
                {
                    CodPerfil = config.CodPerfil
                }
                , config);
                // Failures come back in config.Erro; on success the grid is rebuilt and rebound,
                // so the deleted row disappears.
                if (!String.IsNullOrEmpty(config.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, config.Erro, false);
                    return;
                }
                else
                {
                    //Recarregar os dados
                    this.CarregarDados();
                }
            }
            catch (Exception ex)
            {
                //Exibir a mensagem de erro
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        //---------------------------------------------------------
        // Pesquisar
        //---------------------------------------------------------//
        //
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // Other profiles get no result and no message.
            if (codPerfil != 1)
                return;

            this.PreencherGridViewPesquisa();
            grdPerfils.DataBind();
        }

        //---------------------------------------------------------
        // Alterar Página
        //---------------------------------------------------------//
        //
        protected void grdPerfils_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // With text in the search box the filtered list is rebuilt, so moving between pages
            // stays within the search results instead of jumping back to the full list.
            if (!String.IsNullOrEmpty(txtPesquisar.Text))
                PreencherGridViewPesquisa();
            else
                this.PreencherGridView();

            //Mudar o Índice da Página
            grdPerfils.PageIndex = e.NewPageIndex;
            // PageIndex is set before DataBind so the bind renders the newly chosen page.
            grdPerfils.DataBind();
            
        }

        //------------------------------------------------------------
        //    Função para Preencher o GridView
        //------------------------------------------------------------
        //
        private void PreencherGridView()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO config = new ConfiguracaoDTO();
            // PopularDadosConfiguracao fills the config, and the session's company code then
            // scopes the query.
            utils.PopularDadosConfiguracao(config);

            config.CodEmpr = codEmpr;

            PerfilBLL perfilBLL = new PerfilBLL();
            // An empty PerfilDTO is passed, so no single profile code is requested, unlike
            // CarregarDados in Perfil_Action.
            grdPerfils.DataSource = perfilBLL.RetornarTodosPerfils(new PerfilDTO(), config);
           
        }

        //------------------------------------------------------------
        //    Função para Preencher o GridView
        //------------------------------------------------------------
        //
        private void PreencherGridViewPesquisa()
        {
            String valorPesquisa = String.Empty;

            if (!String.IsNullOrEmpty(txtPesquisar.Text))
            {
                // Input is upper-cased and trimmed, for example " admin " becomes "ADMIN", and
                // profile names are upper-cased too, so matching ignores case.
                valorPesquisa = txtPesquisar.Text.ToUpper().Trim();
            }

            Utils utils = new Utils();
            ConfiguracaoDTO config = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(config);
            config.CodEmpr = codEmpr;


            PerfilBLL perfilBLL = new PerfilBLL();

            List<PerfilDTO> lstPerfils = new List<PerfilDTO>();
            lstPerfils = perfilBLL.RetornarTodosPerfils(new PerfilDTO(), config);

            // The full company list is fetched and then filtered in memory; an empty search text
            // matches every name, because Contains("") is true.
            lstPerfils = (from valor in lstPerfils
                           where valor.NomPerfil.ToUpper().Contains(valorPesquisa)
                           select valor
                           ).ToList();
            
            grdPerfils.DataSource = lstPerfils;
            
        }

        #endregion

    }
}
