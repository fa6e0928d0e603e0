/*
 * Lists the task reasons for the company held in session in a grid, lets the user filter them by
 * description, and sends the user to TarefaMotivo_Action.aspx to add or edit one. Page_Load reads
 * the company and profile codes from session on every request. It binds the full list only on the
 * first load, and a search click rebinds the grid with a filtered list. Both fill methods only set
 * the grid's DataSource, so each caller must call DataBind afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Torrinia.Utilitarios;
using Torrinia.DTO;
using Torrinia.BLL;
using System.Linq;

namespace Torrinia
{
    public partial class TarefaMotivo : System.Web.UI.Page
    {
        #region Variáveis

        /// <summary>
        /// Copied from session on every request, because page fields do not survive a postback;
        /// Page_Load runs before the click handlers, so they see it already set.
        /// </summary>
        private int codEmpr;
        private int codPerfil;
     
        #endregion
        #region Eventos da página

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // If the session has no company code, ToString throws and the catch below shows
                // the exception message in the warning panel instead of the grid.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"]);

                // On postbacks the grid is not rebound here, so a search click is the only thing
                // that replaces its rows.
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
            Response.Redirect("TarefaMotivo_Action.aspx");
        }

        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton btn = (ImageButton)sender;

            // The button's CommandArgument becomes the id query value, which the edit page
            // converts to the record code it loads and updates.
            Response.Redirect("TarefaMotivo_Action.aspx?id="+btn.CommandArgument);
        }
        
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            PreencherGridViewPesquisa();

            // Required because PreencherGridViewPesquisa only assigns DataSource and does not
            // bind.
            grdTarefaMotivo.DataBind();
        }

        private void PreencherGridViewPesquisa()
        {
            string valorPesquisa = string.Empty;
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();

            valorPesquisa = txtPesquisar.Text;

            Utils utils = new Utils();

            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;

            TarefaMotivoBLL tarefaMotivoBLL = new TarefaMotivoBLL();
            List<TarefaMotivoDTO> listaTarefaMotivo =  new List<TarefaMotivoDTO>();
            TarefaMotivoDTO tarefaMotivoDTO = new TarefaMotivoDTO();
            tarefaMotivoDTO.CodEmp = codEmpr;
           
            // All records are fetched and then filtered in memory with a case-insensitive
            // substring match, since both sides are upper-cased; for example "atra" matches
            // "Atraso". Empty search text matches every record, because Contains("") is true.
            listaTarefaMotivo = tarefaMotivoBLL.RetornarTodosTarefaMotivo(tarefaMotivoDTO, configuracaoDTO)
                                                           .Where(tm => tm.Descricao.ToUpper().Contains(valorPesquisa.ToUpper()))
                                                           .ToList();

            grdTarefaMotivo.DataSource = listaTarefaMotivo;
        }

        #endregion

        #region Métodos da página
        
        private void CarregarDados()
        {
            PreencherGridView();
            grdTarefaMotivo.DataBind();
        }
              
        
        /// <summary>
        /// Passes a new TarefaMotivoDTO rather than the tarefaMotivoDTO built above, so the company
        /// code set here reaches the BLL only through configuracaoDTO.CodEmpr.
        /// </summary>
        private void PreencherGridView()
        {
            //Cria os objetos
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;
            TarefaMotivoDTO tarefaMotivoDTO = new TarefaMotivoDTO();
            tarefaMotivoDTO.CodEmp = codEmpr;
            TarefaMotivoBLL tarefaMotivoBLL = new TarefaMotivoBLL();

            //Recupera os motivos de tarefa
            grdTarefaMotivo.DataSource = tarefaMotivoBLL.RetornarTodosTarefaMotivo(new TarefaMotivoDTO(), configuracaoDTO);
        }

        #endregion
    }
}
