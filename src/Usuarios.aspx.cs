/*
 * Lists the company's employees, narrowed by the session profile and optionally by a search text,
 * and routes the include, edit and delete actions. PreencherGridView and PreencherGridViewPesquisa
 * only set the grid's data source, and each caller follows with DataBind. Paging picks whichever
 * of the two matches the search box, so changing pages keeps the filter. Deletion sends both the
 * employee id and the linked user id to the business layer and then refetches the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.BLL;


namespace Torrinia
{
    public partial class Usuarios : System.Web.UI.Page
    {
        private int codEmpr = 0;
        private int codPerfil = 0;


        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                // A missing CodPerfil becomes 0, which matches none of the profile checks below,
                // so that session sees the company-wide list with every button.
                codPerfil = Convert.ToInt32(Session["CodPerfil"]);

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    // Profile 4 loses the include button, and its list is also narrowed to a
                    // single employee further down.
                    if (codPerfil == 4)
                    {
                        btnIncluir.Visible = false;
                    }
                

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
            try
            {
                Response.Redirect("Usuario_Action.aspx");
            }
            catch { }
        }

        protected void grdUsuarios_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                // Profile 5 is refused deletion before any business call is made.
                if (codPerfil == 5)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Você não possui permissão para a exclusão!", false);
                    return;
                }

                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                DTO.FuncionarioDTO funcionarioDTO = new DTO.FuncionarioDTO();
                GridViewRow gridViewRow = grdUsuarios.Rows[e.RowIndex];
                ImageButton imgDeletar = (ImageButton)gridViewRow.FindControl("imgDeletar");
                // The row also holds the linked user id in a label; a blank label sends CodUsu as
                // 0.
                Label lblCodUsu = (Label)gridViewRow.FindControl("lblCodUsu");
                funcionarioDTO.CodFunc = Convert.ToInt32(imgDeletar.CommandArgument);
                Utilitarios.Utils utils = new Utilitarios.Utils();
                DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodFunc = funcionarioDTO.CodFunc;
                configuracaoDTO.CodUsu = !string.IsNullOrEmpty(lblCodUsu.Text) ? Convert.ToInt32(lblCodUsu.Text) : 0;
                funcionarioBLL.DeletarFuncionario(funcionarioDTO, configuracaoDTO);

                if (!string.IsNullOrEmpty(configuracaoDTO.Erro)) { Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, true); }
                else
                    CarregarDados();
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        private void CarregarDados()
        {
            PreencherGridView();
            grdUsuarios.DataBind();
        }

        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton img = (ImageButton)sender;
            Response.Redirect("Usuario_Action.aspx?id=" + img.CommandArgument);
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            PreencherGridViewPesquisa();
            grdUsuarios.DataBind();
        }

        protected void grdUsuarios_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // When the box has text, the search is reused so paging stays inside the filtered
            // list; an empty box pages the full list.
            if (!string.IsNullOrEmpty(txtPesquisar.Text))
                PreencherGridViewPesquisa();
            else
                PreencherGridView();

            grdUsuarios.PageIndex = e.NewPageIndex;
            grdUsuarios.DataBind();
        }

        private void PreencherGridView()
        {
            Utilitarios.Utils utils = new Utilitarios.Utils();
            DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            DTO.FuncionarioDTO funcionarioDTO = new DTO.FuncionarioDTO();
            funcionarioDTO.CodEmpr = codEmpr;

            // Profile 1 gets the whole company, 3 gets employees whose manager is the session's
            // CodFunc, and 4 gets only that employee; any other profile keeps just the company
            // filter.
            if (codPerfil != 1)
            {
                switch (codPerfil)
                {
                    case 3:
                        // Convert.ToInt32 makes a missing CodFunc session entry 0.
                        funcionarioDTO.CodGestorFunc = Convert.ToInt32(Session["CodFunc"]);
                    break;
                    case 4:
                        funcionarioDTO.CodFunc = Convert.ToInt32(Session["CodFunc"]);
                    break;
                }
            }

            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            grdUsuarios.DataSource = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO);
        }

        private void PreencherGridViewPesquisa()
        {
            string valorPesquisa = string.Empty;
            // The search text is uppercased, stripped of . / - ( ) and trimmed, so
            // '123.456.789-00' becomes '12345678900' and matches a CPF stored with that
            // punctuation once it is stripped the same way below.
            valorPesquisa = txtPesquisar.Text.ToUpper().Replace(".", "").Replace("/", "").Replace("-", "").Replace("-", "").Replace("(", "").Replace(")", "").Trim();

            Utilitarios.Utils utils = new Utilitarios.Utils();
            DTO.ConfiguracaoDTO configuracaoDTO = new DTO.ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;

            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            DTO.FuncionarioDTO funcionarioDTO = new DTO.FuncionarioDTO();
            funcionarioDTO.CodEmpr = codEmpr;

            if (codPerfil != 1)
            {
                switch (codPerfil)
                {
                        case 3:
                        funcionarioDTO.CodGestorFunc = Convert.ToInt32(Session["CodFunc"]);
                        break;
                    case 4:
                        funcionarioDTO.CodFunc = Convert.ToInt32(Session["CodFunc"]);
                        break;
                }
            }

            List<DTO.FuncionarioDTO> listFuncionarioDTO = new List<DTO.FuncionarioDTO>();
            listFuncionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO);


            // Filtering runs in memory on the profile-scoped fetch and matches job title, name,
            // phone or CPF; an empty search string is contained in every value, so it keeps all
            // rows.
            listFuncionarioDTO = listFuncionarioDTO.Where(valor => valor.Cargo.NomeCargo.ToUpper().Contains(valorPesquisa) ||
                                                                    valor.NomeFunc.ToUpper().Contains(valorPesquisa) ||
                                                                    valor.Tel1Func.ToUpper().Replace("-", "").Replace("(", "").Replace(")", "").Contains(valorPesquisa) ||
                                                                    valor.CpfFunc.ToUpper().Replace(".", "").Replace("/", "").Replace("-", "").Contains(valorPesquisa)).ToList();

            grdUsuarios.DataSource = listFuncionarioDTO;
        }
    }
}
