/*
 * Edits a single expense reimbursement. On every request the company, employee and profile are
 * read from the session, and the record id is read from the query string. On first load the form
 * is either filled from that record or prepared empty with only the expense types. Choosing the
 * kilometre type shows the per-km panel, and the value is then computed as price times distance.
 * Saving rebuilds a ReembolsoDespesaDTO from the controls, rejects a second kilometre expense on
 * the same day, and inserts or updates depending on whether hfCodReembolso holds an id.
 * Attachments are written to the configured folder with their bytes and shown again when the
 * record is loaded.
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
using System.IO;
using System.Data.SqlTypes;
using System.Configuration;

namespace Torrinia
{
    public partial class Reembolso_Action : System.Web.UI.Page
    {
        /// <summary>
        /// Page fields are rebuilt on every request, so Page_Load refills them from the session and
        /// query string before any event handler reads them, postbacks included.
        /// </summary>
        private int codEmpr = 0;
        private int codFunc = 0;
        /// <summary>
        /// Taken from the query-string id. It is used both as the expense record code and as the
        /// owner of attachments, and stays 0 for a new expense.
        /// </summary>
        private int codReembolso = 0;
        private int codPerfil = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing session key throws on ToString, and the catch below then shows the
                // message instead of preparing the form.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());

                codFunc = Convert.ToInt32(Session["CodFunc"].ToString());

                codPerfil = Convert.ToInt32(Session["CodPerfil"]);

                if (Request.QueryString["id"] != null)
                    codReembolso = Convert.ToInt32(Request.QueryString["id"].ToString());

                // Profile 5 cannot change the paid and authorized dropdowns. This runs on
                // postbacks too, so the controls stay disabled.
                if (codPerfil == 5)
                {
                    cmbPago.Enabled = false;
                    ddlDespesaAtivo.Enabled = false;
                }

                if (!IsPostBack)
                {
                    multiview.ActiveViewIndex = 0;

                    txtDataCadastro.Attributes.Add("style", "resize:none");

                    // An id means editing. The form is filled from the stored record, and the id
                    // is kept in hfCodReembolso, which btnSalvar later uses to choose update over
                    // insert.
                    if (codReembolso != 0)
                    {
                        CarregarDadosReembolso();
                        hfCodReembolso.Value = codReembolso.ToString();
                    }
                    else
                    {
                        // For a new expense only the type list is loaded, and the current employee
                        // is kept as the record's employee for PopularDadosDespesas.
                        PopularTiposDespesas("0");
                        hfCodFunc.Value = codFunc.ToString();
                    }
                }
            }
            catch (Exception ee)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ee.Message, true);
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodEmpr = codEmpr;

                ReembolsoDespesaDTO reembolsoDespesaDTO = new ReembolsoDespesaDTO();
                ReembolsoDespesaBLL reembolsoDespesaBLL = new ReembolsoDespesaBLL();

                PopularDadosDespesas(reembolsoDespesaDTO);

                // At most one kilometre expense is allowed per day. When the BLL reports one
                // exists, saving goes on only if that expense is the record being edited. For
                // example, editing record 12 whose day holds kilometre expense 12 passes, while a
                // new record (code 0) on that day is rejected with the date in the message.
                if (reembolsoDespesaBLL.RetornarQtdDespesaQuilometragem(reembolsoDespesaDTO, configuracaoDTO) > 0)
                {
                    int codDespesaQuilometragemDia = reembolsoDespesaBLL.RetornarCodigoDespesaQuilometragemDia(reembolsoDespesaDTO, configuracaoDTO);

                    if (codDespesaQuilometragemDia != reembolsoDespesaDTO.CodReembolsoDespesa)
                    {
                        Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Já existe uma despesa de quilometragem para esse dia. Data: " + reembolsoDespesaDTO.DtHrCadReembolsoDespesa.ToShortDateString(), true);
                        return;
                    }
                }

                // hfCodReembolso is only filled when the page was opened with an id, so an empty
                // value means insert.
                if (hfCodReembolso.Value.Equals(""))
                {
                    reembolsoDespesaBLL.InserirDespesa(reembolsoDespesaDTO, configuracaoDTO);
                }
                else
                {
                    reembolsoDespesaBLL.AtualizarDespesa(reembolsoDespesaDTO, configuracaoDTO);
                }

                // The BLL reports failures through configuracaoDTO.Erro rather than by throwing.
                // Only an empty error leads back to the list page.
                string erro = configuracaoDTO.Erro;

                if (string.IsNullOrEmpty(erro))
                {
                    Response.Redirect("Reembolso.aspx");
                }
                else
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro,false);
                }
            }
            catch (Exception ee)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ee.Message, true);
            }
        }

        private void PopularDadosReembolso(ReembolsoDTO reembolsoDTO)
        {
            reembolsoDTO.CodCliente = Convert.ToInt32(ddlCliente.SelectedValue);
            reembolsoDTO.CodFunc = codFunc;
            reembolsoDTO.DtHrCadReembolso = DateTime.Now;
            reembolsoDTO.CodTarefa = Convert.ToInt32(ddlTarefa.SelectedValue);
            reembolsoDTO.Kilometragem = 0;
            reembolsoDTO.Situacao = Convert.ToInt32(ddlDespesaAtivo.SelectedValue);
            reembolsoDTO.CodEmpr = codEmpr;
            reembolsoDTO.Pago = Convert.ToBoolean(Convert.ToInt16(cmbPago.SelectedValue));
        }

        /// <summary>
        /// Fills the expense type dropdown with the session company's types, with valor as the
        /// value to select.
        /// </summary>
        private void PopularTiposDespesas(string valor)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            TipoDespesaDTO tipoDespesaDTO = new TipoDespesaDTO();
            tipoDespesaDTO.CodEmpr = codEmpr;
            TipoDespesaBLL tipoDespesaBLL = new TipoDespesaBLL();
            DropDownLists.PopularDropDownList(ddlDespesa, tipoDespesaBLL.RetornarTodosTiposDespesas(tipoDespesaDTO, configuracaoDTO), valor, "CodTipoDespesa", "NomeDespesa");
        }

        private void PopularClientes(string valor)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;
            ClienteBLL clienteBLL = new ClienteBLL();
            DropDownLists.PopularDropDownList(ddlCliente, clienteBLL.RetornarTodosClientes(configuracaoDTO), valor, "CodCli", "RazaoCli");
        }

        private void PopularTarefas(string valor)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            TarefaDTO tarefaDTO = new TarefaDTO();
            tarefaDTO.CodEmpr = codEmpr;
            TarefaBLL tarefaBLL = new TarefaBLL();
            DropDownLists.PopularDropDownList(ddlTarefa, tarefaBLL.RetornarTodasTarefas(tarefaDTO, configuracaoDTO), valor, "CodTarefa", "CodTarefa");
        }

        private void PopularDadosTarefa(int codTarefa)
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodEmpr = codEmpr;
            configuracaoDTO.CodTarefa = codTarefa;
            TarefaBLL tarefaBLL = new TarefaBLL();

            TarefaDTO tarefaDTO = tarefaBLL.RetornarTodasTarefas(new TarefaDTO(), configuracaoDTO)[0];

            PopularClientes(codTarefa.ToString());
        }

        /// <summary>
        /// Loads the record for codReembolso and copies it into the controls. The BLL returns a
        /// list and its first item is taken, so an unknown id throws and Page_Load's catch shows
        /// the message.
        /// </summary>
        private void CarregarDadosReembolso()
        {
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            ReembolsoDespesaDTO reembolsoDespesasDTO = new ReembolsoDespesaDTO();
            reembolsoDespesasDTO.CodEmpr = codEmpr;
            reembolsoDespesasDTO.CodReembolsoDespesa = codReembolso;
            reembolsoDespesasDTO.Funcionario = new FuncionarioDTO();
            ReembolsoDespesaBLL reembolsoDespesaBLL = new ReembolsoDespesaBLL();

            // The query result replaces the filter DTO, and only its first element is used.
            reembolsoDespesasDTO = reembolsoDespesaBLL.RetornarReembolsoDespesas(reembolsoDespesasDTO, configuracaoDTO)[0];

            // The type list must be filled and selected first, because the kilometre check below
            // reads ddlDespesa.SelectedItem.
            PopularTiposDespesas(reembolsoDespesasDTO.TipoDespesa.CodTipoDespesa.ToString());

            ddlDespesaAtivo.SelectedValue = reembolsoDespesasDTO.FlagAutorizado.ToString();
            txtObservacaoDespesa.Text = reembolsoDespesasDTO.Observacao;
            txtValorDespesa.Text = reembolsoDespesasDTO.ValorDespesa.ToString("n2");
            txtDataCadastro.Text = reembolsoDespesasDTO.DtHrCadReembolsoDespesa.ToString("dd/MM/yyyy");
            lblQtdKm.Text = reembolsoDespesasDTO.QtdKm.ToString("n2");
            hfCodFunc.Value = reembolsoDespesasDTO.Funcionario.CodFunc.ToString();

            // The kilometre type is recognised by its display text, as in
            // ddlDespesa_SelectedIndexChanged. The price shown is the company's current default,
            // while the distance comes from the stored record.
            if (ddlDespesa.SelectedItem.Text.Equals("QUILOMETRAGEM"))
            {
                EmpresaBLL empresaBLL = new EmpresaBLL();
                EmpresaDTO empresaDTO = new EmpresaDTO();
                empresaDTO.CodEmpr = codEmpr;
                empresaDTO = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO)[0];
                txtPrecoKilometragem.Text = empresaDTO.PrecoPadraoKm.ToString("n2");
                txtKilometragem.Text = reembolsoDespesasDTO.QtdKm.ToString("n2");
                pnlKilometragem.Visible = true;
            }

            txtLogs.Text = reembolsoDespesasDTO.LogAcoes;
            // Pago is an int (see PopularDadosDespesas), so the cmbPago values must be its digits,
            // such as "1".
            cmbPago.SelectedValue = reembolsoDespesasDTO.Pago.ToString();

            // Attachments are looked up by reimbursement code with a fixed TipoBanco and
            // TipoConexao, not with the configuration read by PopularDadosConfiguracao.
            List<global::DTO.AnexoTarefaDTO> listAnexoTarefaDTO = new List<global::DTO.AnexoTarefaDTO>();
            global::BLL.AnexoTarefaBLL anexoTarefaBLL = new global::BLL.AnexoTarefaBLL();
            listAnexoTarefaDTO = anexoTarefaBLL.Listar(new global::DTO.AnexoTarefaDTO
            {
                CodReembolso = codReembolso
            }, new ConfiguracaoDTO
            {
                TipoBanco = 1,
                TipoConexao = 2
            });

            ShowImageInBinary(listAnexoTarefaDTO);
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Recomputes the expense value as price times distance; a price of 1.5 and 10 km give 15,
        /// shown with two decimals. An empty price counts as 0, and an empty distance gives the
        /// fixed text "0,00". Text that does not parse throws, and the message appears in the
        /// warning panel.
        /// </summary>
        protected void txtKilometragem_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!txtKilometragem.Text.Equals(""))
                {
                    txtValorDespesa.Text = (Convert.ToDouble(txtPrecoKilometragem.Text.Equals("") ? "0" : txtPrecoKilometragem.Text) * Convert.ToDouble(txtKilometragem.Text)).ToString("n2");
                }
                else
                {
                    txtValorDespesa.Text = "0,00";
                }
            }
            catch (Exception ee)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ee.Message, true);
            }
        }

        protected void ddlDespesa_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A selected value of "0" leaves the form as it is.
                if (!ddlDespesa.SelectedValue.Equals("0"))
                {
                    // For the kilometre type the value box is locked, because
                    // txtKilometragem_TextChanged computes the value from the company's default
                    // per-km price. Any other type unlocks it and clears the kilometre fields, so
                    // PopularDadosDespesas then saves QtdKm as 0.
                    if (ddlDespesa.SelectedItem.Text.Equals("QUILOMETRAGEM"))
                    {
                        EmpresaBLL empresaBLL = new EmpresaBLL();
                        Utils utils = new Utils();
                        ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                        utils.PopularDadosConfiguracao(configuracaoDTO);
                        EmpresaDTO empresaDTO = new EmpresaDTO();
                        empresaDTO.CodEmpr = codEmpr;
                        empresaDTO = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO)[0];
                        txtPrecoKilometragem.Text = empresaDTO.PrecoPadraoKm.ToString("n2");
                        pnlKilometragem.Visible = true;
                        txtValorDespesa.Enabled = false;
                    }
                    else
                    {
                        txtValorDespesa.Enabled = true;
                        txtPrecoKilometragem.Text = "";
                        txtKilometragem.Text = "";
                        pnlKilometragem.Visible = false;
                    }
                }
            }
            catch (Exception ee)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ee.Message, true);
            }
        }

        /// <summary>
        /// Stores one image attachment for the reimbursement in codReembolso, with CodTarefa 0. The
        /// upload is written to the folder from the Anexos app setting, read back with
        /// System.Drawing, and its bytes are kept in DocBin along with the file path. Nothing
        /// happens when no file was chosen. Any exception, including a file System.Drawing cannot
        /// read, goes to the warning panel.
        /// </summary>
        protected void btnInserirAnexo_Click(object sender, EventArgs e)
        {
            try
            {

                global::DTO.AnexoTarefaDTO anexoTarefaDTO = new global::DTO.AnexoTarefaDTO();


                anexoTarefaDTO.CodTarefa = 0;
                anexoTarefaDTO.CodReembolso = codReembolso;

                if (fuArquivo.HasFile)
                {
                    Help.ConferirImagem(fuArquivo);

                    string dir = ConfigurationManager.AppSettings["Anexos"].ToString();
                    // The name is IMG, a yyyyMMddHHmmss timestamp and the original extension, such
                    // as IMG followed by 14 digits and ".png". Names are therefore distinct only
                    // to the second.
                    string nomeArquivo = "IMG" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(fuArquivo.FileName);

                    anexoTarefaDTO.NomeDocumento = nomeArquivo.Trim();
                    // The path is plain concatenation, so the Anexos setting must end with a
                    // directory separator.
                    anexoTarefaDTO.UrlDoc = dir + nomeArquivo;

                    fuArquivo.SaveAs(anexoTarefaDTO.UrlDoc);

                    using (System.Drawing.Image img = System.Drawing.Image.FromFile(anexoTarefaDTO.UrlDoc))
                    {
                        using (var ms = new System.IO.MemoryStream())
                        {
                            // Saving in RawFormat keeps the bytes in the format the image was
                            // decoded from. The using blocks release the file afterwards.
                            img.Save(ms, img.RawFormat);
                            anexoTarefaDTO.DocBin = ms.ToArray();
                        }
                    }

                    global::BLL.AnexoTarefaBLL anexoTarefaBLL = new global::BLL.AnexoTarefaBLL();
                    anexoTarefaBLL.Inserir(anexoTarefaDTO, new ConfiguracaoDTO
                    {
                        TipoConexao = 2,
                        TipoBanco = 1
                    });
                }
            }
            catch (Exception ee)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ee.Message, false);
                pnlAviso.Focus();
            }
        }

        /// <summary>
        /// Copies the form into the DTO that btnSalvar saves. Values go through Convert, so an
        /// empty or malformed number or date throws into btnSalvar's catch. CodReembolsoDespesa
        /// comes from the query-string id and CodReembolso from the hidden field; both are 0 for a
        /// new expense.
        /// </summary>
        private void PopularDadosDespesas(ReembolsoDespesaDTO reembolsoDespesasDTO)
        {
            reembolsoDespesasDTO.CodReembolsoDespesa = codReembolso;
            reembolsoDespesasDTO.CodDespesa = Convert.ToInt32(ddlDespesa.SelectedValue);
            reembolsoDespesasDTO.ValorDespesa = Convert.ToDouble(txtValorDespesa.Text);
            reembolsoDespesasDTO.DtHrCadReembolsoDespesa = Convert.ToDateTime(txtDataCadastro.Text);
            reembolsoDespesasDTO.CodEmpr = codEmpr;            
            reembolsoDespesasDTO.CodReembolso = Convert.ToInt32(hfCodReembolso.Value.Equals("") ? "0" : hfCodReembolso.Value);
            // Distance is optional: blank means 0, and an "R$" prefix is stripped before parsing.
            reembolsoDespesasDTO.QtdKm = !String.IsNullOrEmpty(txtKilometragem.Text.Trim()) ? Convert.ToDouble(txtKilometragem.Text.Replace("R$", "").Trim()) : 0;
            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            funcionarioDTO.Usuario = new UsuarioDTO();
            funcionarioDTO.Usuario.CodUsu = Convert.ToInt32(Session["CodUsu"]);
            reembolsoDespesasDTO.Funcionario = funcionarioDTO;
            reembolsoDespesasDTO.Observacao = txtObservacaoDespesa.Text;
            reembolsoDespesasDTO.FlagAutorizado = Convert.ToInt32(ddlDespesaAtivo.SelectedValue);
            reembolsoDespesasDTO.Pago = Convert.ToInt32(cmbPago.SelectedValue);

            // A payment line is appended only when Pago is 1 and cmbPago_SelectedIndexChanged has
            // stamped lblDataPago. With existing logs "A", the result is "A", a newline, the
            // timestamp, " - Despesa Paga. Autorizada por " and the first name the employee lookup
            // returns.
            if (reembolsoDespesasDTO.Pago == 1 && !lblDataPago.Text.Equals(""))
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                // The lookup runs while the DTO holds only Usuario.CodUsu from the session,
                // because CodFunc is assigned from hfCodFunc afterwards.
                reembolsoDespesasDTO.LogAcoes = (txtLogs.Text.Equals("") ? "" : txtLogs.Text + Environment.NewLine) + lblDataPago.Text + " - Despesa Paga. Autorizada por " + funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO)[0].NomeFunc;
            }
            funcionarioDTO.CodFunc = Convert.ToInt32(hfCodFunc.Value);
            // When no payment line was built, LogAcoes is still unset, and the existing log text
            // is saved unchanged.
            reembolsoDespesasDTO.LogAcoes = reembolsoDespesasDTO.LogAcoes ?? txtLogs.Text;
        }

        /// <summary>
        /// Choosing "1" stamps the current date and time, which PopularDadosDespesas turns into the
        /// payment log line. Any other value clears the stamp, so no line is added.
        /// </summary>
        protected void cmbPago_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbPago.SelectedValue.Equals("1"))
            {
                lblDataPago.Text = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            }
            else
            {
                lblDataPago.Text = "";
            }
        }

        /// <summary>
        /// Attachments with a file path become linked 200px thumbnails, gathered into one HTML
        /// string for literal. Attachments with only stored bytes become Image controls in
        /// panelFotos, each carrying a base64 data URL.
        /// </summary>
        private void ShowImageInBinary(List<global::DTO.AnexoTarefaDTO> listAnexo)
        {
            int ident = 0;
            string image = string.Empty;

            if (listAnexo.Count > 0)
            {
                foreach (global::DTO.AnexoTarefaDTO consulta in listAnexo)
                {
                    
                    if (!string.IsNullOrEmpty(consulta.UrlDoc))
                    {
                        // Requests from the IPv6 loopback address ::1 link to /Anexos/ at the site
                        // root; other requests use the /Torrinia/Anexos/ prefix.
                        if (HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString().Equals("::1"))
                            image += "<a href=\"/Anexos/" + Path.GetFileName(consulta.UrlDoc) + "\" target=\"_blank\"><img src=\"/Anexos/" + Path.GetFileName(consulta.UrlDoc) + "\" width=\"200px\" /></a><br />";
                        else
                            image += "<a href=\"/Torrinia/Anexos/" + Path.GetFileName(consulta.UrlDoc) + "\" target=\"_blank\"><img src=\"/Torrinia/Anexos/" + Path.GetFileName(consulta.UrlDoc) + "\" width=\"200px\" /></a><br />";                            
                    }
                    else
                    {

                        string base64String = string.Empty;

                        // An empty byte array encodes to an empty string, which the check below
                        // skips.
                        base64String = Convert.ToBase64String(consulta.DocBin, 0, consulta.DocBin.Length);

                        if (!String.IsNullOrEmpty(base64String))
                        {
                            System.Web.UI.WebControls.Image image1 = new System.Web.UI.WebControls.Image();
                            // ident counts only the images actually added, which gives the IDs
                            // image0, image1 and so on.
                            image1.ID = "image" + ident.ToString();
                            image1.ImageUrl = "data:image/jpeg;base64," + base64String.Trim();
                            image1.Width = new System.Web.UI.WebControls.Unit(200);
                            panelFotos.Controls.Add(image1);
                            panelFotos.Controls.Add(new System.Web.UI.LiteralControl(" &nbsp; "));
                            ident++;
                        }
                    }

                }
                // literal is assigned only when there is at least one attachment.
                literal.Text = image;
            }
        }
    }
}
