/*
 * Lists companies in a paged grid with a text search, plus buttons that lead to the edit form and
 * a row delete action. Page_Load reads the profile and company codes from session on every
 * request, because instance fields are reset each time. The two fill methods both call
 * RetornarEmpresas with the same filter. They only set the grid's DataSource, so each caller must
 * call DataBind afterwards. Search fetches that same list and then filters it in memory. Adding
 * and editing both redirect to Empresa_Action.aspx.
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
    public partial class Empresa : System.Web.UI.Page
    {
        /// <summary>
        /// Company filter for every grid fill. It is 0 for profile 1; for any other profile it is
        /// the session company.
        /// </summary>
        private int codEmpr = 0;
        private int codPerfil = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codPerfil = Convert.ToInt32(Session["CodPerfil"]);
                // For profile 1, Session["CodEmpr"] is never read. For other profiles, a missing
                // session value throws, and the catch below shows the exception message.
                codEmpr = codPerfil == 1 ? 0 : Convert.ToInt32(Session["CodEmpr"].ToString());

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;
                    // Runs on first load only. On postbacks the event handlers rebind the grid
                    // themselves.
                    CarregarDados();
                    if (codPerfil != 1) { btnIncluir.Visible = false; }
                }
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro.Message, true);
            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            Response.Redirect("Empresa_Action.aspx");
        }

        private void CarregarDados()
        {
            PreencherGridView();
            grdEmpresa.DataBind();
        }
        /// <summary>
        /// The clicked image's CommandArgument holds the company code. It travels as the "id" query
        /// value that Empresa_Action reads.
        /// </summary>
        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton id = (ImageButton)sender;
            Response.Redirect("Empresa_Action.aspx?id=" + id.CommandArgument);
        }

        /// <summary>
        /// Checks the profile again on the server, then takes the code from the row's imgDeletar
        /// CommandArgument. After deleting it rebinds the unfiltered list, so any search text is
        /// not reapplied.
        /// </summary>
        protected void grdEmpresa_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                if (codPerfil != 1) { Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false); return; }
                GridViewRow row = grdEmpresa.Rows[e.RowIndex];
                ImageButton imgDeletar = (ImageButton)row.FindControl("imgDeletar");


                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);

                EmpresaDTO empresaDTO = new EmpresaDTO();
                empresaDTO.CodEmpr = Convert.ToInt32(imgDeletar.CommandArgument);

                EmpresaBLL empresaBLL = new EmpresaBLL();
                empresaBLL.DeletarEmpresa(empresaDTO, configuracaoDTO);
                PreencherGridView();
                grdEmpresa.DataBind();
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro.Message, true);
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            PreencherGridViewPesquisa();
            grdEmpresa.DataBind();
        }

        protected void grdEmpresa_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The data source is not kept across postbacks, so it must be rebuilt before changing
            // page. Using the search list while the box has text keeps paging inside the results.
            if (!String.IsNullOrEmpty(txtPesquisar.Text)) { PreencherGridViewPesquisa(); }
            else { PreencherGridView(); }
            grdEmpresa.PageIndex = e.NewPageIndex;
            grdEmpresa.DataBind();
        }

        private void PreencherGridView()
        {
            //Filtros DTO
            EmpresaDTO empresaDTO = new EmpresaDTO();
            empresaDTO.CodEmpr = codEmpr;
            // Sends 1 as the active flag, so the grid shows whatever the BLL returns for that flag
            // together with codEmpr.
            empresaDTO.FlagAtivoEmpr = 1;
            //Formatar Conexão
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            //BLL
            EmpresaBLL empresaBLL = new EmpresaBLL();
            List<EmpresaDTO> empresaDTOs = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO);
            grdEmpresa.DataSource = empresaDTOs;
        }

        private void PreencherGridViewPesquisa()
        {
            string valorPesquisa = string.Empty;
            // Normalises the term: upper case, with . / - ( ) removed, so formatted input matches
            // formatted data. For example, "(11) 4000-1234" becomes "11 40001234".
            valorPesquisa = txtPesquisar.Text.ToUpper().Replace(".", "").Replace("/", "").Replace("-", "").Replace("(", "").Replace(")", "").Trim();
            //Formatar Conexão
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;

            //BLL
            EmpresaBLL empresaBLL = new EmpresaBLL();
            List<EmpresaDTO> empresaDTOs = new List<EmpresaDTO>();

            EmpresaDTO empresaDTO = new EmpresaDTO();
            empresaDTO.CodEmpr = codEmpr;
            empresaDTO.FlagAtivoEmpr = 1;
            empresaDTOs = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO);

            // Keeps a row if any field contains the term. CEP, CNPJ and phone are stripped the
            // same way as the term, so the stored phone "(11) 4000-1234" also becomes "11
            // 40001234" and matches. Numeric fields are compared through ToString. An empty term
            // matches every row.
            empresaDTOs = empresaDTOs.Where(valor => valor.BairroEndEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.CidadeEndEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.CEPEmpr.ToUpper().Replace("-", "").Replace(".", "").Contains(valorPesquisa) ||
                                                              valor.CnpjEmpr.ToUpper().Replace(".", "").Replace("/", "").Replace("-", "").Contains(valorPesquisa) ||
                                                              valor.CodUFEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.ComplEndEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.EmailEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.LogrEndEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.NReduzEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.NumEndEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.PrecoPadraoKm.ToString().Contains(valorPesquisa) ||
                                                              valor.QtdUsers.ToString().Contains(valorPesquisa) ||
                                                              valor.RazaoEmpr.ToUpper().Contains(valorPesquisa) ||
                                                              valor.Tel1Empr.Replace("-", "").Replace("(", "").Replace(")", "").Contains(valorPesquisa)).ToList();
            // Sets DataSource only; the caller binds.
            grdEmpresa.DataSource = empresaDTOs;
        }
    }
}
