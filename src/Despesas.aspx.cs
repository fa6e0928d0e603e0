/*
 * Lists the company's expense types with search, paging and deletion. Session supplies the company
 * and profile codes on each request. The first request binds the full list, and later postbacks
 * refill the grid's data source before every DataBind. Search filters the full list by name in
 * memory, and paging reuses the search while the box has text. Deletion is refused for profile 5
 * and for the QUILOMETRAGEM type, and the include and edit buttons hand off to
 * Despesa_Action.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Services;
using Torrinia.App_Code;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Despesas : System.Web.UI.Page
    {
        #region Atributos

        /// <summary>
        /// Company code from session; it scopes the expense type queries.
        /// </summary>
        private Int32 codEmpr = 0;
        /// <summary>
        /// Profile code from session; profile 5 blocks deletion.
        /// </summary>
        private Int32 codPerfil = 0;
        #endregion

        #region Metodos

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());

                if (!IsPostBack)
                {
                    // The view and the data are set only on the first request; postbacks keep
                    // them.
                    multiview.ActiveViewIndex = 0;
                    CarregarDados();
                }

            }
            catch (Exception ex)
            {
                this.lblAviso.Text = ex.Message;
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            Response.Redirect("Despesa_Action.aspx");
        }

        private void CarregarDados()
        {

            PreencherGridView();
            grdDespesas.DataBind();
        }

        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton btn = (ImageButton)sender;
            Response.Redirect("Despesa_Action.aspx?id=" + btn.CommandArgument);
        }

        protected void grdDespesas_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {


                // The permission check comes first, so a refused delete reads nothing from the
                // row.
                if (codPerfil == 5)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false);
                    return;
                }

                var despesaBLL = new TipoDespesaBLL();
                var despesaDTO = new TipoDespesaDTO();
                GridViewRow row = grdDespesas.Rows[e.RowIndex];

                Label lblNomeDespesa = (Label)row.FindControl("lblNomeDespesa");

                // The row's displayed name is trimmed and upper-cased before the check, so the
                // reserved type is blocked whatever its case. Despesa_Action locks the same name
                // against edits.
                if (lblNomeDespesa.Text.Trim().ToUpper().Equals("QUILOMETRAGEM"))
                {
                    this.lblAviso.Text = "Não é permitido excluir este tipo de despesa.";
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, this.lblAviso.Text, true);
                    return;
                }

                ImageButton imageDelete = (ImageButton)row.FindControl("imgDeletar");
                // The type code comes from the delete button's CommandArgument in that row.
                despesaDTO.CodTipoDespesa = Convert.ToInt32(imageDelete.CommandArgument);

                Utils utils = new Utils();
                var configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodTipoDespesa = despesaDTO.CodTipoDespesa;

                despesaBLL.DeletarDespesa(despesaDTO, configuracaoDTO);
                // BLL errors come back in Erro. Only a clean delete reloads the grid, which also
                // clears any search filter.
                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true);
                }

                else
                    CarregarDados();


            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            PreencherGridViewPesquisa();
            grdDespesas.DataBind();
        }

        protected void grdDespesas_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The data source is rebuilt before paging because it is not kept across postbacks. A
            // non-empty search box pages through the filtered list.
            if (!string.IsNullOrEmpty(txtPesquisar.Text))
                PreencherGridViewPesquisa();
            else
                PreencherGridView();
            grdDespesas.PageIndex = e.NewPageIndex;
            grdDespesas.DataBind();
        }

        private void PreencherGridView()
        {
            Utils utils = new Utils();
            var configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            var tipoDespesaDTO = new TipoDespesaDTO();
            tipoDespesaDTO.CodEmpr = codEmpr;

            var tipoDespesaBLL = new TipoDespesaBLL();
            // The company filter is carried on the TipoDespesaDTO; the configuration gets no
            // company code here.
            grdDespesas.DataSource = tipoDespesaBLL.RetornarTodosTiposDespesas(tipoDespesaDTO, configuracaoDTO);
        }

        private void PreencherGridViewPesquisa()
        {
            string valorPesquisa = string.Empty;
            // The term is only upper-cased and trimmed, with no punctuation stripping as in the
            // client search.
            valorPesquisa = txtPesquisar.Text.ToUpper().Trim();

            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            configuracaoDTO.CodEmpr = codEmpr;

            var tipoDespesaBLL = new TipoDespesaBLL();
            List<TipoDespesaDTO> listaDespesas = new List<TipoDespesaDTO>();

            TipoDespesaDTO tipoDespesaDTO = new TipoDespesaDTO();
            tipoDespesaDTO.CodEmpr = codEmpr;
            listaDespesas = tipoDespesaBLL.RetornarTodosTiposDespesas(tipoDespesaDTO, configuracaoDTO);

            // Matches names containing the term after upper-casing; an empty term keeps every
            // type.
            listaDespesas = listaDespesas.Where(valor => valor.NomeDespesa.ToUpper().Contains(valorPesquisa)).ToList();

            grdDespesas.DataSource = listaDespesas;
        }

        #endregion

    }
}
