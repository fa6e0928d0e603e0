/*
 * Lists the company's clients in a grid with search, paging, Excel export and deletion. Each
 * request reads the company and profile codes from session. The first request loads all clients;
 * later postbacks rebuild the data source before every DataBind. Search filters the full client
 * list in memory, and paging reuses the search while the search box has text. The include and edit
 * buttons hand off to Cliente_Action.aspx, with edits passing the client code as the id query
 * value.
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
    public partial class Clientes : System.Web.UI.Page
    {
        #region Atributos

        /// <summary>
        /// Company code from session; it scopes every client query on this page.
        /// </summary>
        private Int32 codEmpr = 0;
        /// <summary>
        /// Profile code from session; profile 5 is refused deletion in grdClientes_RowDeleting.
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

                // The view index is set on every request, while the data load runs only on the
                // first one.
                multiview.ActiveViewIndex = 0;

                if (!IsPostBack)
                {
                    CarregarDados();
                }
            }
            catch (Exception ex)
            {

                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, false);

            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {

            // No id goes in the query, so Cliente_Action opens in insert mode.
            Response.Redirect("Cliente_Action.aspx");
        }

        /// <summary>
        /// Binds the unfiltered list; this is called on first load and after a successful delete.
        /// </summary>
        private void CarregarDados()
        {

            PreencherGridView();
            grdClientes.DataBind();
        }

        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton btn = (ImageButton)sender;
            // The button's CommandArgument is passed as id, which Cliente_Action parses as the
            // client code to switch into update mode.
            Response.Redirect("Cliente_Action.aspx?id=" + btn.CommandArgument);
        }

        protected void grdClientes_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {

                // The permission check runs before anything is read from the row, so a refused
                // delete touches nothing.
                if (codPerfil == 5)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false);
                    return;
                }
                var clienteBLL = new ClienteBLL();
                var clienteDTO = new ClienteDTO();
                GridViewRow row = grdClientes.Rows[e.RowIndex];
                // The client code comes from the delete button's CommandArgument in that row.
                ImageButton imageDelete = (ImageButton)row.FindControl("imgDeletar");
                clienteDTO.CodCli = Convert.ToInt32(imageDelete.CommandArgument);

                Utils utils = new Utils();
                var configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodCli = clienteDTO.CodCli;

                clienteBLL.DeletarCliente(clienteDTO, configuracaoDTO);
                // On success the grid reloads unfiltered, so any active search is dropped.
                if (string.IsNullOrEmpty(configuracaoDTO.Erro))
                    CarregarDados();
                else
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true);


            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, false);
            }
        }

        protected void btnExportarExcel_Click(object sender, EventArgs e)
        {
            ExportacaoDTO exportacaoDTO = new ExportacaoDTO();
            exportacaoDTO.Pagina = Page;
            exportacaoDTO.CharSet = "";
            exportacaoDTO.TipoDocumento = TypeDocumentEnum.Excel;
            exportacaoDTO.Componente = grdClientes;
            exportacaoDTO.NomeDocumento = "Relação de Clientes";

            Expotacoes expotacao = new Expotacoes();

            expotacao.ExportarParaExcel(exportacaoDTO);
        }

        /// <summary>
        /// The empty override removes the base Page check that throws when a server control such as
        /// the grid renders outside a runat=server form, which rendering the grid for export
        /// requires.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control)
        {
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            PreencherGridViewPesquisa();
            grdClientes.DataBind();
        }

        protected void grdClientes_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The grid does not keep its data source across postbacks, so the source is rebuilt
            // before changing page. Text in the search box keeps paging within the filtered
            // result.
            if (!string.IsNullOrEmpty(txtPesquisar.Text))
                PreencherGridViewPesquisa();
            else
                PreencherGridView();
            grdClientes.PageIndex = e.NewPageIndex;
            grdClientes.DataBind();
        }

        private void PreencherGridView()
        {
            Utils utils = new Utils();
            var configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;

            var clienteBLL = new ClienteBLL();
            grdClientes.DataSource = clienteBLL.RetornarTodosClientes(configuracaoDTO);
        }

        private void PreencherGridViewPesquisa()
        {
            string valorPesquisa = string.Empty;
            // Dots, slashes and hyphens are stripped and the text is upper-cased. For example,
            // "12.345.678/0001-90" becomes "12345678000190" and matches a stored CPF/CNPJ with or
            // without punctuation.
            valorPesquisa = txtPesquisar.Text.ToUpper().Replace(".", "").Replace("/", "").Replace("-", "").Replace("-", "").Replace(".", "").Trim();

            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            configuracaoDTO.CodEmpr = codEmpr;

            ClienteBLL clienteBLL = new ClienteBLL();
            List<ClienteDTO> listaClientes = new List<ClienteDTO>();


            listaClientes = clienteBLL.RetornarTodosClientes(configuracaoDTO);

            // A client matches if its trade name, district, CEP, CPF/CNPJ or city contains the
            // term after the same upper-casing. CEP and CPF/CNPJ are stripped of punctuation
            // first. An empty term matches every client.
            listaClientes = listaClientes.Where(valor => valor.NReduzCli.ToUpper().Contains(valorPesquisa) ||
                                                        valor.BairroEnd.ToUpper().Contains(valorPesquisa) ||
                                                        valor.Cep.ToUpper().Replace("-", "").Replace(".", "").Contains(valorPesquisa) ||
                                                        valor.CgcCpfCli.ToUpper().Replace(".", "").Replace("/", "").Replace("-", "").Contains(valorPesquisa) ||
                                                        valor.CidadeEnd.ToUpper().Contains(valorPesquisa)).ToList();

            grdClientes.DataSource = listaClientes;
        }

        #endregion

    }
}
