/*
 * Adds or edits one job role. An "id" query value selects an existing role; without it the form
 * creates a new one. On first display the page marks the name field as required and, in edit mode,
 * fills the form and relabels the button. Saving copies the form into a DTO, then inserts when the
 * code is 0 or updates otherwise. It returns to the list only when the data layer reports no
 * error.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.DTO;
using Torrinia.BLL;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Cargo_Action : System.Web.UI.Page
    {
        private int codCargo = 0;
        private int codEmpr = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());

                // A non-numeric id makes Convert.ToInt32 throw, and the catch below shows the
                // message instead of the form.
                if (Request.QueryString["id"] != null)
                    codCargo = Convert.ToInt32(Request.QueryString["id"].ToString());

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    #region Mascara
                        // These become HTML attributes, so the browser shows the hint and will not
                        // submit an empty name.
                        txtNomeCargo.Attributes.Add("placeholder", "Digite o cargo");
                        txtNomeCargo.Attributes.Add("required", "required");
                    #endregion

                    if (codCargo != 0)
                    {
                        codCargo = Convert.ToInt32(Request.QueryString["id"].ToString());
                        CarregarDados();
                        btnSalvar.Text = "Atualizar";
                    }
                }
            }
            catch (Exception ex)
            {
                lblAviso.Text = ex.Message;
                pnlAviso.CssClass = "alert alert-danger";
                pnlAviso.Visible = true;
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);

                CargoDTO cargoDTO = new CargoDTO();
                PopularDados(cargoDTO);

                CargoBLL cargoBLL = new CargoBLL();

                // A code of 0 means no id was given, so the role is inserted; any other code
                // updates that role.
                if (codCargo == 0)
                    cargoBLL.InserirCargo(cargoDTO, configuracaoDTO);
                
                else
                    cargoBLL.AtualizarCargo(cargoDTO, configuracaoDTO);

                // The data layer reports failure through Erro. The panel is shown without setting
                // the danger CSS class here, and the page stays on the form.
                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    lblAviso.Text = configuracaoDTO.Erro;
                    pnlAviso.Visible = true;
                }
                else
                    Response.Redirect("Cargo.aspx");
            }
            catch (Exception ex)
            {
                lblAviso.Text = ex.Message;
                pnlAviso.CssClass = "alert alert-danger";
                pnlAviso.Visible = true;
            }
        }

        /// <summary>
        /// Copies the form into the DTO: the name in upper case, and both drop-downs' selected
        /// values parsed as integers. The registration timestamp is set to now on update as well as
        /// insert.
        /// </summary>
        private void PopularDados(CargoDTO cargoDTO)
        {
            cargoDTO.NomeCargo = txtNomeCargo.Text.ToUpper();
            cargoDTO.CargoAtivo = Convert.ToInt32(ddlCargoAtivo.SelectedValue);
            cargoDTO.DtHrCadCargo = DateTime.Now;
            cargoDTO.PossuiSupervisor = Convert.ToInt32(dddPossuiSupervisor.SelectedValue);
            cargoDTO.CodCargo = codCargo;
            cargoDTO.CodEmpr = codEmpr;
        }

        private void CarregarDados()
        {
            CargoBLL cargoBLL = new CargoBLL();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            CargoDTO cargoDTO = new CargoDTO();
            cargoDTO.CodCargo = codCargo;
            configuracaoDTO.HasCargo = true;
            // Takes the first matching role. If none is returned, indexing throws and Page_Load's
            // catch shows the message.
            cargoDTO = cargoBLL.RetornarTodosCargos(cargoDTO, configuracaoDTO)[0];

            txtNomeCargo.Text = cargoDTO.NomeCargo;
            // The registration date is shown as day/month/year.
            txtDataCadastro.Text = cargoDTO.DtHrCadCargo.ToString("dd/MM/yyyy");
            dddPossuiSupervisor.SelectedValue = cargoDTO.PossuiSupervisor.ToString();
            ddlCargoAtivo.SelectedValue = cargoDTO.CargoAtivo.ToString();
        }
    }
}
