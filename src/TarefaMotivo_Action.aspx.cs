/*
 * Creates or edits a single task reason. Page_Load reads the company and profile codes from
 * session and the record code from the id query value, where 0 means a new record. On the first
 * load of an edit it fills the description and active dropdown from the BLL; for a new record it
 * hides the active controls instead. Saving copies the form into a DTO through PopularDados and
 * inserts or updates depending on the record code. It then either shows the BLL's error text or
 * returns to TarefaMotivo.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class TarefaMotivo_Action : System.Web.UI.Page
    {
        #region Variáveis
        
        /// <summary>
        /// codTarefaMotivo stays 0 when there is no id query value, and that 0 selects insert in
        /// btnSalvar_Click; it is re-read from the query string on every request, postbacks
        /// included.
        /// </summary>
        int codEmpr, codTarefaMotivo, codPerfil;

        #endregion
        #region Eventos da página

        protected void Page_Load(object sender, EventArgs e)
        {
            codEmpr = Convert.ToInt32(Session["CodEmpr"]);
            codPerfil = Convert.ToInt32(Session["CodPerfil"]);
            //Recupera o código do motivo de tarefa que será alterado
            if (Request.QueryString["id"] != null)
            {
                // A non-numeric id makes Convert.ToInt32 throw a FormatException, and this
                // Page_Load has no catch.
                codTarefaMotivo = Convert.ToInt32(Request.QueryString["id"].ToString());
            }

            if (!IsPostBack)
            {
                multiview.ActiveViewIndex = 0;
                if (codTarefaMotivo != 0)
                {
                    CarregarDados();
                }
                else
                {
                    Utils utils = new Utils();
                    ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                    utils.PopularDadosConfiguracao(configuracaoDTO);
                    configuracaoDTO.CodEmpr = 0;

                    // For a new record these controls are hidden, but PopularDados still reads
                    // ddTarefaMotivoAtivo.SelectedValue, so the insert stores whatever value the
                    // dropdown holds without user input.
                    LabelAtivo.Visible = false;
                    ddTarefaMotivoAtivo.Visible = false;
                }
            }
        }

        #endregion
        #region Métodos da página

        private void CarregarDados()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;
            configuracaoDTO.CodTarefaMotivo = codTarefaMotivo;

            TarefaMotivoBLL tarefaMotivoBLL = new TarefaMotivoBLL();
            TarefaMotivoDTO tarefaMotivoDTO = new TarefaMotivoDTO();
            tarefaMotivoDTO.CodTarefaMotivo = codTarefaMotivo;

            System.Collections.Generic.List<TarefaMotivoDTO> lista = tarefaMotivoBLL.RetornarTodosTarefaMotivo(tarefaMotivoDTO, configuracaoDTO);
            // The first returned record is used; if nothing matches, a blank DTO leaves the form
            // fields at their defaults.
            tarefaMotivoDTO = lista.Count > 0 ? lista[0] : new TarefaMotivoDTO();

            txtDescricao.Text = tarefaMotivoDTO.Descricao;
            // The selection is matched by item value, so Ativo 1 selects the item whose value is
            // "1"; a value with no matching item makes DropDownList throw.
            ddTarefaMotivoAtivo.SelectedValue = tarefaMotivoDTO.Ativo.ToString();
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            TarefaMotivoDTO tarefaMotivoDTO = new TarefaMotivoDTO();

            PopularDados(tarefaMotivoDTO);

            TarefaMotivoBLL tarefaMotivoBLL = new TarefaMotivoBLL();

            // The record code is the only test of insert versus update: 0 from a missing id means
            // insert.
            if (codTarefaMotivo == 0)
            {
                tarefaMotivoBLL.InserirTarefaMotivo(tarefaMotivoDTO, configuracaoDTO);
            }
            else
            {
                tarefaMotivoBLL.AtualizarTarefaMotivo(tarefaMotivoDTO, configuracaoDTO);
            }

            // The BLL reports failures through configuracaoDTO.Erro rather than by throwing, so
            // the page stays put and shows that text; it redirects only when Erro is empty.
            if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                return;
            }
            else
            {
                Response.Redirect("TarefaMotivo.aspx");
            }
        }
             

        private void PopularDados(TarefaMotivoDTO tarefaMotivoDTO)
        {
            // The record code comes from the query string, and Ativo is converted from the
            // dropdown's selected value, so that value must be an integer string.
            tarefaMotivoDTO.CodTarefaMotivo = codTarefaMotivo;
            tarefaMotivoDTO.Descricao = txtDescricao.Text;
            tarefaMotivoDTO.Ativo = Convert.ToInt32(ddTarefaMotivoAtivo.SelectedValue);
            tarefaMotivoDTO.CodEmp = codEmpr;
        }
                
        #endregion
    }
}
