/*
 * Form for creating or editing one company. Page_Load takes the code from the "id" query value,
 * where 0 means a new company. Profiles other than 1 are sent back to the list unless that code
 * equals their session company. On first load it fills the controls through CarregarDados and
 * locks fields by profile. Save builds an EmpresaDTO from the controls and then inserts or updates
 * based on the code. The e-mail test reloads the stored record and sends a message using its saved
 * SMTP settings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Empresa_Action : System.Web.UI.Page
    {
        /// <summary>
        /// 0 means insert and any other value means update. It is recomputed on every request,
        /// postbacks included, from the query string.
        /// </summary>
        private int codEmpr = 0;
        private int codPerfil = 0;
        /// <summary>
        /// Employee code from session. A value of 1 changes how the parent company is read and
        /// shows the parent list.
        /// </summary>
        private int codFunc = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {

                if (Request.QueryString["id"] != null)
                {
                    codEmpr = Convert.ToInt32(Request.QueryString["id"].ToString());
                }

                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());
                codFunc = Convert.ToInt32(Session["CodFunc"]);
                // Example: a user whose session company is 5 and whose profile is 6 stays on id=5
                // but is redirected for id=7. The same user is also redirected for a new form (id
                // 0) unless their session company is 0.
                if (codPerfil != 1 && codEmpr != Convert.ToInt32(Session["CodEmpr"]))
                    Response.Redirect("Empresa.aspx");

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;
                    //preencher configurações de email apenas para gestor e administrador
                    if (codPerfil != 1 && codPerfil != 6)
                    {
                        pnlEmail.Visible = false;
                        btnSalvar.Visible = false;
                    }
                    // A new record keeps the blank form.
                    if (codEmpr != 0)
                    {
                        CarregarDados();
                    }
                    // Only profile 1 may change the user count and the active flag.
                    if (codPerfil != 1)
                    {
                        txtQtdUsuarios.ReadOnly = true;
                        ddlEmpresaAtivo.Enabled = false;

                    }
                }
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro.Message, true);
            }
        }
        /// <summary>
        /// Insert and update report validation problems in configuracaoDTO.Erro rather than by
        /// throwing. A non-empty Erro keeps the user on the form with a warning. Exceptions are
        /// shown flagged as errors.
        /// </summary>
        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);

                EmpresaDTO empresaDTO = new EmpresaDTO();
                PopularDadosEmpresa(empresaDTO);


                EmpresaBLL empresaBLL = new EmpresaBLL();
                if (codEmpr == 0)
                    empresaBLL.InserirEmpresa(empresaDTO, configuracaoDTO);
                else
                    empresaBLL.AlterarEmpresa(empresaDTO, configuracaoDTO);

                if (String.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Response.Redirect("Empresa.aspx");
                }
                else
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                }
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro.Message, true);
            }
        }

        /// <summary>
        /// Copies the controls into the DTO. Exactly empty numeric boxes become 0, and non-numeric
        /// text throws a FormatException that btnSalvar catches.
        /// </summary>
        private void PopularDadosEmpresa(EmpresaDTO empresaDTO)
        {
            empresaDTO.CnpjEmpr = txtCpfCnpj.Text;
            empresaDTO.RazaoEmpr = txtRazaoSocial.Text;
            empresaDTO.NReduzEmpr = txtNomeFantasia.Text;
            empresaDTO.LogrEndEmpr = txtLogradouro.Text;
            empresaDTO.NumEndEmpr = txtNumero.Text;
            empresaDTO.BairroEndEmpr = txtBairro.Text;
            empresaDTO.CodUFEmpr = txtUf.Text;
            empresaDTO.CidadeEndEmpr = txtCidade.Text;
            empresaDTO.CEPEmpr = txtCep.Text;
            empresaDTO.ComplEndEmpr = txtComplemento.Text;
            empresaDTO.Tel1Empr = txtTelefone.Text;
            empresaDTO.PrecoPadraoKm = Convert.ToDouble((txtprecoPadraoKm.Text.Equals("") ? "0" : txtprecoPadraoKm.Text));
            empresaDTO.QtdUsers = string.IsNullOrEmpty(txtQtdUsuarios.Text) ? 0 : Convert.ToInt32(txtQtdUsuarios.Text);
            empresaDTO.FlagAtivoEmpr = Convert.ToInt32(ddlEmpresaAtivo.SelectedValue);

            //Validar se é para atualizar ou para inserir alguma emrpesa, caso o codigo da empresa seja 0 estará sendo inserido.
            if (codEmpr == 0)
            {
                // The registration time is set only on insert. On update, CodEmpr is what
                // identifies the row.
                empresaDTO.DtHrCadEmpr = DateTime.Now;
            }
            else
            {
                empresaDTO.CodEmpr = codEmpr;
            }

            EmailDTO emailDTO = new EmailDTO();
            emailDTO.ServidorSmtp = txtServidorSmtp.Text;
            // An empty port becomes 0.
            emailDTO.Porta = String.IsNullOrEmpty(txtPorta.Text) ? 0 : Convert.ToInt32(txtPorta.Text);
            emailDTO.HabilitaSsl = chkHabilitaSsl.Checked;
            emailDTO.UsuarioAutenticacao = txtUsuarioAutenticacao.Text;
            emailDTO.SenhaAutenticacao = txtSenhaAutenticacao.Text;
            empresaDTO.Email = emailDTO;

            // When codFunc is not 1, a parent is set only if ckbMatriz is checked. It is then the
            // session company if ckbEmpresaAtual is checked, otherwise the dropdown value. If
            // ckbMatriz is unchecked, CodEmprMatriz keeps its default. When codFunc is 1, the
            // parent always comes from the dropdown.
            if (codFunc != 1)
            {
                if (ckbMatriz.Checked)
                {
                    if (ckbEmpresaAtual.Checked)
                    {
                        empresaDTO.CodEmprMatriz = Convert.ToInt32(Session["CodEmpr"]);
                    }
                    else
                    {
                        empresaDTO.CodEmprMatriz = Convert.ToInt32(ddlEmpresaMatriz.SelectedValue);
                    }
                }
            }
            else
            {
                empresaDTO.CodEmprMatriz = Convert.ToInt32(ddlEmpresaMatriz.SelectedValue);
            }
        }

        private void CarregarDados()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            EmpresaDTO empresaDTO = new EmpresaDTO();
            empresaDTO.CodEmpr = codEmpr;

            EmpresaBLL empresaBLL = new EmpresaBLL();
            // Takes the first element of the result. An empty result throws, and Page_Load's catch
            // shows it.
            empresaDTO = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO)[0];

            txtCpfCnpj.Text = empresaDTO.CnpjEmpr;
            txtRazaoSocial.Text = empresaDTO.RazaoEmpr;
            txtNomeFantasia.Text = empresaDTO.NReduzEmpr;
            txtTelefone.Text = empresaDTO.Tel1Empr;
            txtQtdUsuarios.Text = empresaDTO.QtdUsers.ToString();
            txtEmail.Text = empresaDTO.EmailEmpr;
            txtprecoPadraoKm.Text = empresaDTO.PrecoPadraoKm.ToString();
            // The registration date is shown as day/month/year only.
            txtDataCadastro.Text = empresaDTO.DtHrCadEmpr.ToString("dd/MM/yyyy");
            ddlEmpresaAtivo.SelectedValue = empresaDTO.FlagAtivoEmpr.ToString();
            //Endereço
            txtLogradouro.Text = empresaDTO.LogrEndEmpr;
            txtCep.Text = empresaDTO.CEPEmpr;
            txtNumero.Text = empresaDTO.NumEndEmpr;
            txtBairro.Text = empresaDTO.BairroEndEmpr;
            txtUf.Text = empresaDTO.CodUFEmpr;
            txtCidade.Text = empresaDTO.CidadeEndEmpr;
            txtComplemento.Text = empresaDTO.ComplEndEmpr;
            //Email
            if (empresaDTO.Email != null)
            {
                txtServidorSmtp.Text = empresaDTO.Email.ServidorSmtp;
                txtPorta.Text = empresaDTO.Email.Porta.ToString();
                txtUsuarioAutenticacao.Text = empresaDTO.Email.UsuarioAutenticacao;
                txtSenhaAutenticacao.Text = empresaDTO.Email.SenhaAutenticacao;
                chkHabilitaSsl.Checked = empresaDTO.Email.HabilitaSsl;
            }

            // Reuses the loaded DTO as the filter for a second query, zeroing CodEmpr and
            // CodEmprMatriz to fill the parent dropdown with CodEmpr values and RazaoEmpr text.
            // This must come after the controls are filled, because it overwrites the DTO.
            if (codFunc == 1)
            {

                empresaDTO.CodEmpr = 0;
                empresaDTO.CodEmprMatriz = 0;
                DropDownLists.PopularDropDownList(ddlEmpresaMatriz, empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO), "0", "CodEmpr", "RazaoEmpr");
                pnlEmpresaMatriz.Visible = true;
            }
        }

        /// <summary>
        /// Sends using the settings stored in the database, not the unsaved form values, so changes
        /// must be saved before testing.
        /// </summary>
        protected void btnTesteEmail_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);

                if (codEmpr == 0)
                    throw new InvalidOperationException("Salve a empresa antes de testar o e-mail.");
                EmpresaDTO empresaDTO = new EmpresaDTO();
                empresaDTO.CodEmpr = codEmpr;
                EmpresaBLL empresaBLL = new EmpresaBLL();

                empresaDTO = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO)[0];
                // Subject, copy list, recipient list and plain-text format are set on the loaded
                // record before sending.
                empresaDTO.Email.Assunto = "Envio de teste";
                empresaDTO.Email.Cc = "copia1@empresa.example, copia2@empresa.example";
                empresaDTO.Email.Destinatarios = "destino1@empresa.example, destino2@empresa.example";
                empresaDTO.Email.EmailHtml = false;

                EmailBLL emailBLL = new EmailBLL();
                string mensagem = emailBLL.EnviarEmail(empresaDTO);
                // EnviarEmail returns an empty string on success; any other text is shown as an
                // error.
                if (mensagem == "")
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Email de teste enviado", false);
                }
                else
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, mensagem, true);
                }
            }
            catch (Exception erro)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Erro na aplicação WEB: " + erro.Message, true);
            }
        }
    }
}
