/*
 * Lists the job roles (cargos) of the session's company in a grid, with paging, a name search, and
 * deletion. Adding and editing go to Cargo_Action.aspx. Page_Load sets the company and profile
 * fields on every request, before any click or grid event runs, so the handlers below can rely on
 * them. The grid's data source is not kept between postbacks. Each handler that binds the grid
 * first rebuilds the source, either the full list or the filtered one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.DTO;
using Torrinia.BLL;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Cargo : System.Web.UI.Page
    {
        private int codEmpr = 0;
        private int codPerfil = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing session value makes ToString throw. The catch below then shows the
                // exception message in the warning panel instead of the grid.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());

                // The grid is loaded only on first display; postbacks rebind it inside the handler
                // that needs it.
                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;
                    CarregarDados();
                }
            }
            catch (Exception ex)
            {
                lblAviso.Text = ex.Message;
                pnlAviso.CssClass = "alert alert-danger";
                pnlAviso.Visible = true;
            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            Response.Redirect("Cargo_Action.aspx");
        }

        #region Metodos

            /// <summary>
            /// Loads all the company's roles and binds them to the grid.
            /// </summary>
            private void CarregarDados()
            {
                PreencherGridView();
                grdCargos.DataBind();
            }

            protected void grdCargos_RowDeleting(object sender, GridViewDeleteEventArgs e)
            {
                try
                {
                    // Profile 5 may not delete; it gets a notice, not shown as an error, and
                    // nothing is removed.
                    if (codPerfil == 5)
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false);
                        return;
                    }

                    CargoBLL cargoBLL = new CargoBLL();
                    CargoDTO cargoDTO = new CargoDTO();

                    // The role code comes from the delete button's CommandArgument in the row
                    // being deleted, not from the grid's data keys.
                    GridViewRow linha = grdCargos.Rows[e.RowIndex];
                    ImageButton btnExcluir = (ImageButton)linha.FindControl("imgDeletar");
                    cargoDTO.CodCargo = Convert.ToInt32(btnExcluir.CommandArgument);

                    Utils utils = new Utils();
                    ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                    utils.PopularDadosConfiguracao(configuracaoDTO);
                    configuracaoDTO.CodCargo = cargoDTO.CodCargo;
                    // HasCargo is true only for a positive code, so a code of 0 leaves the flag
                    // false.
                    configuracaoDTO.HasCargo = configuracaoDTO.CodCargo > 0;

                    cargoBLL.DeletarCargo(cargoDTO, configuracaoDTO);

                    // Failures from the delete are reported through the Erro text rather than as
                    // an exception. An empty Erro means success and reloads the grid; otherwise
                    // the text is shown as an error.
                    if (string.IsNullOrEmpty(configuracaoDTO.Erro))
                        CarregarDados();
                    else
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true);
                }
                catch (Exception ex)
                {
                    lblAviso.Text = ex.Message;
                    pnlAviso.CssClass = "alert alert-danger";
                    pnlAviso.Visible = true;
                }
            }

            #region Pesquisar

                protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
                {
                    ImageButton btnAlterar = (ImageButton)sender;
                    Response.Redirect("Cargo_Action.aspx?id=" + btnAlterar.CommandArgument);
                }

                protected void btnPesquisar_Click(object sender, EventArgs e)
                {
                    PreencherGridViewPesquisa();
                    grdCargos.DataBind();
                }

                /// <summary>
                /// The source is rebuilt with the same search text before the new page index is
                /// applied. If it were not, DataBind would have nothing to page.
                /// </summary>
                protected void grdCargos_PageIndexChanging(object sender, GridViewPageEventArgs e)
                {
                    if (!string.IsNullOrEmpty(txtPesquisar.Text))
                        PreencherGridViewPesquisa();
                    else
                        PreencherGridView();
                    grdCargos.PageIndex = e.NewPageIndex;
                    grdCargos.DataBind();
                }

                private void PreencherGridView()
                {
                    Utils utils = new Utils();
                    ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                    utils.PopularDadosConfiguracao(configuracaoDTO);

                    CargoDTO cargoDTO = new CargoDTO();
                    cargoDTO.CodEmpr = codEmpr;
                    // The HasCodEmpr flag is set here, but the company code is carried only on the
                    // role DTO, not on the configuration.
                    configuracaoDTO.HasCodEmpr = true;

                    CargoBLL cargoBLL = new CargoBLL();
                    grdCargos.DataSource = cargoBLL.RetornarTodosCargos(cargoDTO, configuracaoDTO);
                }

                private void PreencherGridViewPesquisa()
                {
                    string valorPesquisa = string.Empty;
                    // The search is uppercased and trimmed, and each name is uppercased before
                    // matching, so the match ignores case. Example: "ger" becomes "GER" and
                    // matches "GERENTE". An empty search matches every role.
                    valorPesquisa = txtPesquisar.Text.ToUpper().Trim();

                    Utils utils = new Utils();
                    ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                    utils.PopularDadosConfiguracao(configuracaoDTO);
                    configuracaoDTO.HasCodEmpr = true;
                    configuracaoDTO.CodEmpr = codEmpr;

                    CargoBLL cargoBLL = new CargoBLL();
                    CargoDTO cargoDTO = new CargoDTO();
                    cargoDTO.CodEmpr = codEmpr;
                    List<CargoDTO> cargoLista = new List<CargoDTO>();

                    cargoLista = cargoBLL.RetornarTodosCargos(cargoDTO, configuracaoDTO);
                    // Filtering happens in memory after all the company's roles are loaded, as a
                    // substring match on the name.
                    cargoLista = cargoLista.Where(valor => valor.NomeCargo.ToUpper().Contains(valorPesquisa)).ToList();

                    grdCargos.DataSource = cargoLista;
                }

            #endregion

        #endregion
    }
}
