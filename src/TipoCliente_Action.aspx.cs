/*
 * Edits or creates one client-type record for the company stored in session. The query-string id
 * picks between loading an existing record and starting blank. The save button builds a DTO from
 * the form and sends it to the business layer as an insert when the id is 0, or as an update
 * otherwise. Both fields are re-read on every request, postbacks included, so the save handler
 * still knows which record is being edited.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public partial class TipoCliente_Action : System.Web.UI.Page
    {

        private int codEmpr = 0;
        /// <summary>
        /// 0 means a new record; any other value is the query-string id, so ?id=7 makes Save update
        /// record 7.
        /// </summary>
        private int codTipoCliente = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing CodEmpr session entry makes ToString throw, and the catch below shows
                // that message instead of loading the form.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());

                if (Request.QueryString["id"] != null)
                    codTipoCliente = Convert.ToInt32(Request.QueryString["id"].ToString());

                // Loading stored values only on the first request keeps them from overwriting the
                // user's edits on postback.
                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    if (codTipoCliente != 0)
                        CarregarDados();
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                Utilitarios.Utils utils = new Utilitarios.Utils();
                DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();

                utils.PopularDadosConfiguracao(configuracaoDTO);

                DTO.TipoClienteDTO tipoClienteDTO = new DTO.TipoClienteDTO();
                PopularDados(tipoClienteDTO);

                BLL.TipoClienteBLL tipoClienteBLL = new BLL.TipoClienteBLL();

                if (codTipoCliente == 0)
                    tipoClienteBLL.InserirTipoCliente(tipoClienteDTO, configuracaoDTO);
                else
                    tipoClienteBLL.AtualizarTipoCliente(tipoClienteDTO, configuracaoDTO);

                // The business layer reports failures through Erro rather than throwing; a
                // non-empty value keeps the user on the form with that text, and an empty one
                // returns to the list.
                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                }
                else
                    Response.Redirect("TiposClientes.aspx");
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        private void PopularDados(DTO.TipoClienteDTO tipoClienteDTO)
        {
            tipoClienteDTO.NomeTipoCliente    = txtTipoCliente.Text.ToUpper();
            // The timestamp is set to the current time on updates as well as on inserts.
            tipoClienteDTO.DtHrCadTipoCliente = DateTime.Now;
            tipoClienteDTO.FlagAtivoTipoCliente   = Convert.ToInt32(ddlTpoClienteAtivo.SelectedValue);
            tipoClienteDTO.CodEmpr = codEmpr;
            tipoClienteDTO.CodTipoCliente = codTipoCliente;
        }

        private void CarregarDados()
        {
            Utilitarios.Utils utils = new Utilitarios.Utils();
            DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;
            configuracaoDTO.CodTipoCliente = codTipoCliente;

            BLL.TipoClienteBLL tipoClienteBLL = new BLL.TipoClienteBLL();
            DTO.TipoClienteDTO tipoClienteDTO = new DTO.TipoClienteDTO();
            tipoClienteDTO.CodTipoCliente = codTipoCliente;
            // The lookup is narrowed by the record id on both DTOs, and the first returned item is
            // taken as the record to show.
            tipoClienteDTO = tipoClienteBLL.RetornarTodosTiposClientes(tipoClienteDTO, configuracaoDTO)[0];
            txtTipoCliente.Text = tipoClienteDTO.NomeTipoCliente;
            // If the stored flag has no matching dropdown item, setting SelectedValue throws, and
            // Page_Load's catch reports it.
            ddlTpoClienteAtivo.SelectedValue = tipoClienteDTO.FlagAtivoTipoCliente.ToString();
        }
    }
}
