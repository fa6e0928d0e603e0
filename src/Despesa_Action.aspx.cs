/*
 * Creates or edits one expense type. Page_Load reads the company code from session and the type
 * code from the id query value; on the first request it loads an existing type into the form.
 * btnSalvar_Click builds a TipoDespesaDTO from the form, inserts when the code is 0 and updates
 * otherwise. It then returns to Despesas.aspx unless ConfiguracaoDTO.Erro is set.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;
using System.Web.Script.Serialization;
using System.Web.Services;

namespace Torrinia
{
    public partial class Despesa_Action : System.Web.UI.Page
    {

        #region Atributos

        private Int32 codEmpr = 0;
        /// <summary>
        /// Type being edited, read from the id query value; 0 means a new type and selects insert
        /// on save.
        /// </summary>
        private Int32 codTipoDespesa = 0;

        #endregion

        #region Metodos

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());

                if (Request.QueryString["id"] != null)
                    codTipoDespesa = Convert.ToInt32(Request.QueryString["id"].ToString());

                if (!IsPostBack)
                {

                    multiview.ActiveViewIndex = 0;

                    if (codTipoDespesa != 0)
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
                Utils utils = new Utils();
                var configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);


                TipoDespesaDTO despesaDTO = new TipoDespesaDTO();
                PopularDados(despesaDTO);
                TipoDespesaBLL despesaBLL = new TipoDespesaBLL();

                // The DTO already carries the company and type codes from PopularDados, so the
                // configuration is passed without them.
                if (codTipoDespesa == 0)
                    despesaBLL.InserirTipoDespesa(despesaDTO, configuracaoDTO);
                else
                    despesaBLL.AtualizarDespesa(despesaDTO, configuracaoDTO);

                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                }
                else
                    Response.Redirect("Despesas.aspx");
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        private void PopularDados(TipoDespesaDTO tipoDespesaDTO)
        {
            // The name is upper-cased, and the registration time is restamped on every save.
            tipoDespesaDTO.NomeDespesa = txtNomeDespesa.Text.ToUpper();
            tipoDespesaDTO.DtHrCadTipoDespesa = DateTime.Now;
            tipoDespesaDTO.FlagAtivoTipoDespesa = Convert.ToInt32(ddlDespesaAtivo.SelectedValue);
            tipoDespesaDTO.CodEmpr = codEmpr;
            tipoDespesaDTO.CodTipoDespesa = codTipoDespesa;
        }

        private void CarregarDados()
        {

            Utils utils = new Utils();
            var configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodTipoDespesa = codTipoDespesa;
            configuracaoDTO.CodEmpr = codEmpr;

            var despesaBLL = new TipoDespesaBLL();
            TipoDespesaDTO tipoDespesaDTO = new TipoDespesaDTO();
            tipoDespesaDTO.CodEmpr = codEmpr;
            tipoDespesaDTO.CodTipoDespesa = codTipoDespesa;
            // The lookup is filtered by company and type code, and the first item is taken. An
            // empty result makes the [0] index throw, which Page_Load reports.
            tipoDespesaDTO = despesaBLL.RetornarTodosTiposDespesas(tipoDespesaDTO, configuracaoDTO)[0];

            txtNomeDespesa.Text = tipoDespesaDTO.NomeDespesa;
            txtDataCadastro.Text = tipoDespesaDTO.DtHrCadTipoDespesa.ToString("dd/MM/yyyy");
            ddlDespesaAtivo.SelectedValue = tipoDespesaDTO.FlagAtivoTipoDespesa.ToString();

            // The type named QUILOMETRAGEM (trimmed, in any case) cannot be renamed or deactivated
            // here, and Despesas also refuses to delete it.
            if (txtNomeDespesa.Text.Trim().ToUpper().Equals("QUILOMETRAGEM"))
            {
                this.txtNomeDespesa.Enabled = false;
                this.ddlDespesaAtivo.Enabled = false;
            }
        }

        #endregion

    }
}
