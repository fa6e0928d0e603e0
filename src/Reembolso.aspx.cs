/*
 * Lists expense reimbursements in a pageable grid with a free-text search, and links to
 * Reembolso_Action.aspx for creating and editing. The session supplies the company, employee and
 * profile codes. Those codes decide which rows come back: profile 4 sees only its own records, and
 * profiles 2 and 3 see their own plus their subordinates' through PopularEquipe. Any other profile
 * gets no employee filter. PreencherGridView and PreencherGridViewPesquisa rebuild the grid's
 * DataSource before each DataBind, since it is not kept across postbacks.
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
    public partial class Reembolso : System.Web.UI.Page
    {
        //---------------------------------------------------------
        // Variaveis Globais
        //---------------------------------------------------------
        //

        int codEmpr = 0;
        int codFunc = 0;
        /// <summary>
        /// This profile code from the session chooses the reimbursement scope in both fill methods.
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
                // All three session values are required; a missing one makes ToString throw a
                // NullReferenceException, and a non-numeric one a FormatException, both shown by
                // the catch below.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codFunc = Convert.ToInt32(Session["CodFunc"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());

                //---------------------------------------------------------
                // IsPostBack
                //---------------------------------------------------------
                //
                if (!IsPostBack)
                {
                    this.multiview.ActiveViewIndex = 0;

                    // The grid is loaded for every profile, with the scope narrowed later in
                    // PreencherGridView.
                    this.CarregarDados();
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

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
            //Redirecionar para página de inclusão de Reembolso
            Response.Redirect("Reembolso_Action.aspx");
        }

        //------------------------------------------------------------
        //    Evento para Alterar o registro de Reembolso
        //------------------------------------------------------------
        //
        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            //Estáb ase na responsável por carregar o valor de id do registro a ser atualizado
            ImageButton imgBtn = (ImageButton)sender;

            //Redirecionar para o arquivo Reembolso_Action
            Response.Redirect("Reembolso_Action.aspx?id=" + imgBtn.CommandArgument);
        }

        //------------------------------------------------------------
        //    Evento para Deletar o registro de Reembolso
        //------------------------------------------------------------
        //
        protected void grdReembolsos_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO config = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(config);

                //Pegar a linha que está representada e o índice de exclusão
                GridViewRow rows = grdReembolsos.Rows[e.RowIndex];
                // The record's code comes from the CommandArgument of the imgDeletar button in the
                // row at e.RowIndex.
                ImageButton imgID = (ImageButton)rows.FindControl("imgDeletar");

                // The code travels to the business layer in config.CodReembolsoDespesa, while the
                // ReembolsoDespesaDTO passed alongside is left empty.
                config.CodReembolsoDespesa = Convert.ToInt32(imgID.CommandArgument);
                ReembolsoDespesaBLL reembolsoBLL = new ReembolsoDespesaBLL();
                reembolsoBLL.DeletarReembolsoDespesa(new ReembolsoDespesaDTO(),config);
                // Failures come back in config.Erro; on success the grid is rebuilt and rebound.
                if (!String.IsNullOrEmpty(config.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, config.Erro, true);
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
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        #endregion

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
            this.PreencherGridView();
            grdReembolsos.DataBind();
        }

        #endregion

        //---------------------------------------------------------
        // Pesquisar
        //---------------------------------------------------------//
        //
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {

            // The search uses the same profile-based scope as the normal fill and then filters by
            // text.
            this.PreencherGridViewPesquisa();
            grdReembolsos.DataBind();
        }

        //---------------------------------------------------------
        // Alterar Página
        //---------------------------------------------------------//
        //
        protected void grdReembolsos_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // With text in the search box the filtered list is rebuilt, so paging stays within the
            // search results.
            if (!String.IsNullOrEmpty(txtPesquisar.Text))
                this.PreencherGridViewPesquisa();
            else
                this.PreencherGridView();

            //Mudar o Índice da Página
            grdReembolsos.PageIndex = e.NewPageIndex;
            // PageIndex is set before DataBind so the bind shows the new page.
            grdReembolsos.DataBind();
        }

        // the manager's (profile 2 or 3) team for the lists: his subordinates and himself
        private void PopularEquipe(ConfiguracaoDTO config)
        {
            // HasManyFunc is set on the shared config before the employee query, so it already
            // holds true when that query and the later reimbursement query run.
            config.HasManyFunc = true;

            FuncionarioDTO func = new FuncionarioDTO();
            func.CodEmpr = codEmpr;
            // The query asks for employees of the session company whose manager code is the
            // signed-in employee.
            func.CodGestorFunc = codFunc;
            FuncionarioBLL funcBLL = new FuncionarioBLL();
            List<FuncionarioDTO> lstCodFunc = funcBLL.RetornarTodosFuncionarios(func, config);

            config.ListCodFunc = new List<int>();

            if (lstCodFunc.Count > 0)
            {
                foreach (FuncionarioDTO item in lstCodFunc)
                {
                    config.ListCodFunc.Add(item.CodFunc);
                }
            }
            // The manager's own code is appended last, so the list is never empty; for example,
            // manager 7 with subordinates 12 and 15 gives [12, 15, 7].
            config.ListCodFunc.Add(codFunc);
        }

        //------------------------------------------------------------
        //    Função para Preencher o GridView
        //------------------------------------------------------------
        //
        private void PreencherGridView()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO config = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(config);

            FuncionarioDTO funcDTO = new FuncionarioDTO();

            // Profile 4 filters by its own employee code with HasManyFunc false; profiles 2 and 3
            // pass a list of codes instead, and other profiles send an empty FuncionarioDTO with
            // HasManyFunc as PopularDadosConfiguracao left it.
            if (codPerfil == 4)
            {
                funcDTO.CodFunc = codFunc;
                config.HasManyFunc = false;
            }
            else if (codPerfil == 2 || codPerfil == 3)
            {
                PopularEquipe(config);
            }



            ReembolsoDespesaDTO reembolsoDTO = new ReembolsoDespesaDTO();
            reembolsoDTO.CodEmpr = codEmpr;
            reembolsoDTO.Funcionario = funcDTO;

            ReembolsoDespesaBLL reembolsoBLL = new ReembolsoDespesaBLL();
            // The company code goes on the reimbursement DTO, and the employee scope on its
            // Funcionario and the config.
            List<ReembolsoDespesaDTO> lstReembolsoDespesaDTO = reembolsoBLL.RetornarReembolsoDespesas(reembolsoDTO, config);
            grdReembolsos.DataSource = lstReembolsoDespesaDTO;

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
                // Input is upper-cased and trimmed so matching against the upper-cased text fields
                // ignores case.
                valorPesquisa = txtPesquisar.Text.ToUpper().Trim();
            }

            Utils utils = new Utils();
            ConfiguracaoDTO config = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(config);
            // Unlike PreencherGridView, the company code is also copied into the config here.
            config.CodEmpr = codEmpr;


            FuncionarioDTO funcDTO = new FuncionarioDTO();

            if (codPerfil == 4)
            {
                funcDTO.CodFunc = codFunc;
                config.HasManyFunc = false;
            }
            else if (codPerfil == 2 || codPerfil == 3)
            {
                PopularEquipe(config);
            }

            ReembolsoDespesaBLL reembolsoBLL = new ReembolsoDespesaBLL();
            List<ReembolsoDespesaDTO> lstReembolsoDespesaDTO = new List<ReembolsoDespesaDTO>();
            ReembolsoDespesaDTO reembolsoDTO = new ReembolsoDespesaDTO();
            reembolsoDTO.CodEmpr = codEmpr;
            reembolsoDTO.Funcionario = funcDTO;
            lstReembolsoDespesaDTO = reembolsoBLL.RetornarReembolsoDespesas(reembolsoDTO, config);

            // A row matches if any of five fields contains the text; numbers are printed in the
            // current culture and commas are turned into dots, so under a decimal-comma culture a
            // value of 150,75 becomes "150.75" and matches a search for "150.7". An empty search
            // matches every row.
            lstReembolsoDespesaDTO = (from valor in lstReembolsoDespesaDTO
                                     where valor.Funcionario.NomeFunc.ToUpper().Contains(valorPesquisa) ||
                                      valor.ValorDespesa.ToString().Replace(",", ".").Contains(valorPesquisa) ||
                                      valor.TipoDespesa.NomeDespesa.ToUpper().Contains(valorPesquisa) ||
                                      valor.QtdKm.ToString().Replace(",", ".").Contains(valorPesquisa) ||
                                      valor.Observacao.ToUpper().Contains(valorPesquisa)
                                     select valor
                           ).ToList();

            // The filtered list replaces the DataSource; the caller binds it.
            grdReembolsos.DataSource = lstReembolsoDespesaDTO;
        }

    }
}
