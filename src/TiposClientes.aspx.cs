/*
 * Lists the company's client types and routes each action. The new and edit buttons redirect to
 * TipoCliente_Action.aspx, with edit passing the row's id as ?id=. Row deletion calls the business
 * layer and then rebinds the grid. The grid's data source is not kept between requests, so every
 * bind, paging included, first refetches the list through PreencherGridView and then calls
 * DataBind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public partial class TiposClientes : System.Web.UI.Page
    {

        private int codEmpr = 0;
        private int codPerfil = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                // Convert.ToInt32 turns a missing session entry into 0 instead of throwing, unlike
                // the CodEmpr read above.
                codPerfil = Convert.ToInt32(Session["CodPerfil"]);

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;
                    CarregarDados();
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            // With no id in the query string, the action page stays in insert mode.
            Response.Redirect("TipoCliente_Action.aspx");
        }

        private void CarregarDados()
        {
            PreencherGridView();
            grdTiposClientes.DataBind();
        }

        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton img = (ImageButton)sender;
            Response.Redirect("TipoCliente_Action.aspx?id=" + img.CommandArgument);
        }

        protected void grdTiposClientes_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                // Profile 5 is refused deletion here: the message is shown and nothing is sent to
                // the business layer.
                if (codPerfil == 5)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false);
                    return;
                }

                BLL.TipoClienteBLL tipoClienteBLL = new BLL.TipoClienteBLL();
                DTO.TipoClienteDTO tipoClienteDTO = new DTO.TipoClienteDTO();
                GridViewRow gridViewRow = grdTiposClientes.Rows[e.RowIndex];
                // The row's delete button carries the record id in its CommandArgument, so the id
                // is read from that control.
                ImageButton imgDeletar = (ImageButton)gridViewRow.FindControl("imgDeletar");

                tipoClienteDTO.CodTipoCliente = Convert.ToInt32(imgDeletar.CommandArgument);
                Utilitarios.Utils utils = new Utilitarios.Utils();
                DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodTipoCliente = tipoClienteDTO.CodTipoCliente;
                tipoClienteBLL.DeletarTipoCliente(tipoClienteDTO, configuracaoDTO);

                // On success the grid is refetched so the deleted row disappears; on failure the
                // grid is left as is and Erro is shown.
                if (string.IsNullOrEmpty(configuracaoDTO.Erro))
                    CarregarDados();
                else
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true);
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        protected void grdTiposClientes_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            PreencherGridView();
            // PageIndex is set after the data source is restored and before DataBind, so the new
            // page is drawn from fresh data.
            grdTiposClientes.PageIndex = e.NewPageIndex;
            grdTiposClientes.DataBind();
        }

        private void PreencherGridView()
        {
            Utilitarios.Utils utils = new Utilitarios.Utils();
            DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            configuracaoDTO.CodEmpr = codEmpr;

            DTO.TipoClienteDTO tipoClienteDTO = new DTO.TipoClienteDTO();
            tipoClienteDTO.CodEmpr = codEmpr;

            BLL.TipoClienteBLL tipoClienteBLL = new BLL.TipoClienteBLL();
            grdTiposClientes.DataSource = tipoClienteBLL.RetornarTodosTiposClientes(new DTO.TipoClienteDTO(), configuracaoDTO);
        }
    }
}
