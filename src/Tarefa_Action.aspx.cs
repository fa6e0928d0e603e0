/*
 * Handles a web form that creates, edits, deletes and emails a task record for a client, plus a
 * page method that returns map points for a route. Page_Load reads the company, employee and
 * profile codes from session and the query string into fields on every request. Only on the first
 * request does it fill the controls, either from the stored task through CarregarDados or with
 * defaults for a new task. Saving checks the date with ChecarData, copies the controls into a task
 * object with PopularDados, inserts or updates it, and can store an uploaded image as an
 * attachment. The order-of-service button builds a PDF from four tables through GerarPDF and sends
 * it by email using the company's mail settings.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Torrinia.Utilitarios;
using Torrinia.BLL;
using Torrinia.DTO;
using Torrinia;
using System.Collections.Generic;
using BLL;
using DTO;
using System.Web.Services;

namespace Torrinia
{
    public class Tarefa_Action : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.MultiView multiview;
        protected System.Web.UI.WebControls.View view;
        protected System.Web.UI.WebControls.HiddenField hfCodDepesaKm;
        protected System.Web.UI.WebControls.HiddenField hfQtdKm;
        protected System.Web.UI.WebControls.HiddenField hfCodFunc;
        protected System.Web.UI.WebControls.Panel pnlAviso;
        protected System.Web.UI.WebControls.Label lblAviso;
        protected System.Web.UI.WebControls.TextBox txtDescricao;
        protected System.Web.UI.WebControls.DropDownList ddlCliente;
        protected System.Web.UI.WebControls.DropDownList ddlTarefaAtiva;
        protected System.Web.UI.WebControls.TextBox txtDataCadastro;
        protected System.Web.UI.WebControls.DropDownList ddlHora;
        protected System.Web.UI.WebControls.DropDownList ddlMinuto;
        protected System.Web.UI.WebControls.TextBox txtDataHoraCheckIn;
        protected System.Web.UI.WebControls.TextBox txtDatataHoraChekout;
        protected System.Web.UI.WebControls.TextBox txtObservacao;
        protected System.Web.UI.WebControls.FileUpload fileUpload;
        protected System.Web.UI.WebControls.Literal literal;
        protected System.Web.UI.WebControls.Panel panelFotos;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.Button btnSalvar;
        protected System.Web.UI.WebControls.Button btnExcluir;
        protected System.Web.UI.WebControls.Button btnGerarOS;

        #region Propriedades

        /// <summary>
        /// Per-request codes filled by Page_Load. A page object lives for one request and Page_Load
        /// runs before any click handler, so handlers always see values rebuilt from session and
        /// the query string, never values kept from an earlier request.
        /// </summary>
        int codEmpr = 0;
        int codTarefa = 0;
        int codFunc = 0;
        int codPerfil = 0;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // If any of these session entries is missing, ToString throws and the catch below
                // shows the message. Fields not yet assigned at that point stay at zero.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());
                codFunc = Convert.ToInt32(Session["CodFunc"].ToString());
                codPerfil = Convert.ToInt32(Session["CodPerfil"].ToString());
                if (Request.QueryString["id"] != null)
                    codTarefa = Convert.ToInt32(Request.QueryString["id"].ToString());

                // Only profiles 1, 2 and 6 may switch to another employee by passing CodFunc in
                // the query string. Every other profile keeps the session employee.
                if ((codPerfil == 1 || codPerfil == 2 || codPerfil == 6) && Request.QueryString["CodFunc"] != null)
                    codFunc = Convert.ToInt32(Request.QueryString["CodFunc"]);

                // A CodFunc of 0 in the query string would leave codFunc at zero, so it falls back
                // to the session employee.
                if (codFunc == 0)
                    codFunc = Convert.ToInt32(Session["CodFunc"].ToString());

                // Runs on every request, postbacks included, so profile 5 can never press delete.
                if (codPerfil == 5)
                    btnExcluir.Enabled = false;

                // The controls are filled only on the first request. On postbacks their values
                // come back from view state and the posted form, and refilling here would
                // overwrite the user's edits before btnSalvar_Click reads them.
                if (!IsPostBack)
                {
                    Utils utils = new Utils();
                    ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                    utils.PopularDadosConfiguracao(configuracaoDTO);
                    multiview.ActiveViewIndex = 0;

                    // Only profile 1 gets the check-out box enabled and editable at this point.
                    if (codPerfil == 1)
                    {
                        txtDatataHoraChekout.Enabled = true;
                        txtDatataHoraChekout.ReadOnly = false;
                    }

                    // A nonzero id loads the stored task. Otherwise the form gets the client list
                    // with "0" as the selected value, today's date, and the hour and minute lists
                    // filled with upper values 23 and 59.
                    if (codTarefa != 0)
                    {
                        CarregarDados();
                    }
                    else
                    {
                        Torrinia.Utilitarios.DropDownLists.PopularDropDownList(ddlCliente, ListarClientes(), "0", "CodCli", "NReduzCli");
                        txtDataCadastro.Text = DateTime.Now.ToString("dd/MM/yyyy");
                        Help.PopularHorario(ddlHora, 23);
                        Help.PopularHorario(ddlMinuto, 59);
                        // PopularDados takes the task's employee from this hidden field and not
                        // from codFunc. The employee resolved on the first request therefore
                        // survives later postbacks.
                        hfCodFunc.Value = codFunc.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        /// <summary>
        /// Stops early when ChecarData rejects the date, and an empty date box also counts as a
        /// rejection. It then inserts when codTarefa is zero and updates otherwise, attaches any
        /// uploaded image, and redirects to the list only when the business layer left
        /// configuracaoDTO.Erro empty.
        /// </summary>
        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ChecarData())
                    return;

                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                TarefaDTO tarefaDTO = new TarefaDTO();
                TarefaBLL tarefaBLL = new TarefaBLL();
                AnexoTarefaDTO anexoDTO = new AnexoTarefaDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                PopularDados(tarefaDTO);
                
                if (codTarefa == 0)
                    tarefaBLL.InserirTarefa(tarefaDTO, configuracaoDTO);
                else
                {
                    // HasCodFunc is cleared only for updates. An insert keeps whatever
                    // PopularDadosConfiguracao set.
                    configuracaoDTO.HasCodFunc = false;
                    tarefaBLL.AtualizarTarefa(tarefaDTO, configuracaoDTO);
                }
               
                // Read after the save. For an insert the attachment gets whatever id InserirTarefa
                // left in tarefaDTO, and for an update it gets the page's codTarefa.
                anexoDTO.CodTarefa = tarefaDTO.CodTarefa;

                if (fileUpload.HasFile)
                {
                    string anexo = System.Configuration.ConfigurationManager.AppSettings["Anexos"].ToString();
                    // The name is IMG, then the current time to the second, then the upload's
                    // extension. For example, a .jpg sent at 14:05:09 gets a name ending in
                    // 140509.jpg.
                    string nomeArquivo = "IMG" + DateTime.Now.ToString("yyyyMMddHHmmss") + System.IO.Path.GetExtension(fileUpload.FileName);
                    anexoDTO.NomeDocumento = nomeArquivo.Trim();
                    // The Anexos setting is joined to the name with no separator added, so it must
                    // end with a directory separator for the file to land inside that folder.
                    anexoDTO.UrlDoc = anexo + nomeArquivo;
                    // Runs before anything is written. If it throws, the catch shows its message
                    // and neither a file nor an attachment row is created.
                    Help.ConferirImagem(fileUpload);
                    fileUpload.SaveAs(anexoDTO.UrlDoc);
                    // The saved file is reopened and re-encoded in its own format into DocBin, so
                    // the attachment row carries the bytes as well as the path. The using blocks
                    // release the file handle after the copy.
                    using (System.Drawing.Image i = System.Drawing.Image.FromFile(anexoDTO.UrlDoc))
                    {
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                        {
                            i.Save(ms, i.RawFormat);
                            anexoDTO.DocBin = ms.ToArray();
                        }
                    }

                    // The attachment is inserted with its own fixed connection and database
                    // settings rather than the configuration loaded above.
                    new global::BLL.AnexoTarefaBLL().Inserir(anexoDTO, new ConfiguracaoDTO(){TipoConexao = 2, TipoBanco = 1});
                }
                // Passing false to Redirect lets the request end normally instead of aborting the
                // thread, so the catch below is not reached by a ThreadAbortException.
                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                else
                    Response.Redirect("Tarefas.aspx", false);
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        /// <summary>
        /// Copies the controls into tarefaDTO. The date text is joined with the chosen hour and
        /// minute: a date box holding dd/MM/yyyy with hour 09 and minute 30 gives "dd/MM/yyyy
        /// 09:30". Convert.ToDateTime then parses that text with the server's current culture.
        /// </summary>
        private void PopularDados(TarefaDTO tarefaDTO)
        {
            string dataHora = "";
            // An empty date box becomes DateTime.MinValue, which CarregarDados later displays as
            // an empty box.
            if (txtDataCadastro.Text != "")
                dataHora = txtDataCadastro.Text.Trim() + " " + ddlHora.SelectedValue.ToString() + ":" + ddlMinuto.SelectedValue.ToString();
            else
                dataHora = "01/01/0001";

            tarefaDTO.DescricaoTarefa = txtDescricao.Text;
            tarefaDTO.DtHrCadTarefa = Convert.ToDateTime(dataHora);
            tarefaDTO.Observacoes = txtObservacao.Text;
            tarefaDTO.CodEmpr = codEmpr;
            tarefaDTO.CodTarefa = codTarefa;
            // The selected client value must be numeric, or Convert.ToInt32 throws into the
            // caller's catch.
            tarefaDTO.CodCli = Convert.ToInt32(ddlCliente.SelectedValue);
            // The hidden field is set by Page_Load for a new task or by CarregarDados for a stored
            // one.
            tarefaDTO.CodFunc = Convert.ToInt32(hfCodFunc.Value);

        }

        /// <summary>
        /// Queries RetornarTodasTarefas filtered by task id and company and takes the first match.
        /// When nothing matches it falls back to an empty task, so an unknown id yields a blank
        /// form rather than an exception.
        /// </summary>
        private void CarregarDados()
        {
            TarefaBLL tarefaBLL = new TarefaBLL();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            TarefaDTO tarefaDTO = new TarefaDTO();
            tarefaDTO.CodTarefa = codTarefa;
            tarefaDTO.CodEmpr = codEmpr;
            List<TarefaDTO> lista = new List<TarefaDTO>();
            lista = tarefaBLL.RetornarTodasTarefas(tarefaDTO, configuracaoDTO);
            tarefaDTO = lista.Count > 0 ? lista[0] : new TarefaDTO();

            txtDescricao.Text = tarefaDTO.DescricaoTarefa;
            txtObservacao.Text = tarefaDTO.Observacoes;
            // DateTime.MinValue marks an absent date, so these boxes stay empty instead of showing
            // 01/01/0001.
            txtDataCadastro.Text = tarefaDTO.DtHrCadTarefa != DateTime.MinValue ? tarefaDTO.DtHrCadTarefa.ToString("dd/MM/yyyy") : "";
            txtDataHoraCheckIn.Text = tarefaDTO.DtHrCheckIn == DateTime.MinValue ? "" : tarefaDTO.DtHrCheckIn.ToString("dd/MM/yyyy HH:mm");
            txtDatataHoraChekout.Text = tarefaDTO.DtHrCheckOut == DateTime.MinValue ? "" : tarefaDTO.DtHrCheckOut.ToString("dd/MM/yyyy HH:mm");
            // The stored client's code is passed as the value to select in the rebuilt list.
            Torrinia.Utilitarios.DropDownLists.PopularDropDownList(ddlCliente, ListarClientes(), tarefaDTO.CodCli.ToString(), "CodCli", "NReduzCli");
            Help.PopularHorario(ddlHora, 23);
            // The hour and minute are formatted as two digits, such as "09" and "05". The list
            // values filled by PopularHorario must match that text for the selection to work. An
            // empty task selects "00" for both.
            ddlHora.SelectedValue = tarefaDTO.DtHrCadTarefa.ToString("HH");
            Help.PopularHorario(ddlMinuto, 59);
            ddlMinuto.SelectedValue = tarefaDTO.DtHrCadTarefa.ToString("mm");

            List<AnexoTarefaDTO> listAnexo = new List<AnexoTarefaDTO>();
            AnexoTarefaBLL anexoBLL = new AnexoTarefaBLL();
            // Attachments are listed by task id with the same fixed connection settings used when
            // they are inserted.
            listAnexo = anexoBLL.Listar(new AnexoTarefaDTO() {CodTarefa = codTarefa}, new ConfiguracaoDTO() {TipoBanco = 1, TipoConexao = 2 });
            // Replaces the employee resolved in Page_Load with the task's own employee, so saving
            // a stored task keeps its owner.
            hfCodFunc.Value = tarefaDTO.CodFunc.ToString();

            ShowImageInBinary(listAnexo);
            // A FlagFinalizadaTarefa of 1 locks the inputs through Desabilitar. The buttons are
            // not touched there.
            if (tarefaDTO.FlagFinalizadaTarefa == 1)
                Desabilitar();
        }

        /// <summary>
        /// The company filter travels in the configuration object's CodEmpr. The result feeds the
        /// client lists, with CodCli as the value and NReduzCli as the text.
        /// </summary>
        private List<ClienteDTO> ListarClientes()
        {
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            Utils utils = new Utils();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            configuracaoDTO.CodEmpr = codEmpr;
            ClienteBLL clienteBLL = new ClienteBLL();
            return clienteBLL.RetornarTodosClientes(configuracaoDTO);
        }

        /// <summary>
        /// Shows attachments in two ways. Entries with a stored path become linked 200-pixel
        /// thumbnails, built as one HTML string for literal. Entries without a path are embedded
        /// from DocBin as base64 data URLs in Image controls added to panelFotos.
        /// </summary>
        private void ShowImageInBinary(List<AnexoTarefaDTO> listAnexo)
        {
            int imageCount = 0;
            string links = string.Empty;
            if (listAnexo.Count > 0)
            {
                foreach (var item in listAnexo)
                {
                    if (!string.IsNullOrEmpty(item.UrlDoc))
                    {
                        // A request from the IPv6 loopback address ::1 gets links rooted at
                        // /Anexos, and any other address gets the longer application-prefixed
                        // path. Only the file name of UrlDoc is kept, so the folder must be served
                        // under those paths.
                        if (System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString().Equals("::1"))
                            links += "<a href=\"/Anexos/" + System.IO.Path.GetFileName(item.UrlDoc) + "\" target=\"_blank\"><img src=\"/Anexos/" + System.IO.Path.GetFileName(item.UrlDoc) + "\" width=\"200px\" /></a><br />";
                        else
                            links += "<a href=\"/Torrinia/Anexos/" + System.IO.Path.GetFileName(item.UrlDoc) + "\" target=\"_blank\"><img src=\"/Torrinia/Anexos/" + System.IO.Path.GetFileName(item.UrlDoc) + "\" width=\"200px\" /></a><br />";
                    }
                    else
                    {
                        string imageBase64 = string.Empty;
                        // An empty DocBin yields an empty string, and the check below skips that
                        // entry.
                        imageBase64 = Convert.ToBase64String(item.DocBin, 0, item.DocBin.Length);
                        if (!string.IsNullOrEmpty(imageBase64))
                        {
                            System.Web.UI.WebControls.Image dynamicImage = new System.Web.UI.WebControls.Image();
                            // imageCount grows only for embedded images, giving the IDs image0,
                            // image1 and so on, each unique within panelFotos.
                            dynamicImage.ID = "image" + imageCount.ToString();
                            // The data URL always declares JPEG, whatever format the stored bytes
                            // are in.
                            dynamicImage.ImageUrl = "data:image/jpeg;base64," + imageBase64.Trim();
                            dynamicImage.Width = Unit.Pixel(200);
                            panelFotos.Controls.Add(dynamicImage);
                            // A non-breaking spacer goes after each image so the thumbnails sit
                            // apart on one line.
                            panelFotos.Controls.Add(new LiteralControl(" &nbsp; "));
                            imageCount++;
                        }
                    }
                }
                // Set once after the loop. When the list is empty the literal keeps its text from
                // the markup.
                literal.Text = links;
            }
        }

        /// <summary>
        /// Runs ChecarData as soon as the date box changes so that a past date is flagged right
        /// away. The result is ignored here.
        /// </summary>
        protected void txtDataCadastro_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ChecarData();
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, true);
            }
        }

        /// <summary>
        /// Returns true only when the date box is filled and its date, combined with the selected
        /// time, falls on today or later. Only calendar days are compared, so an earlier hour today
        /// still passes. An empty box returns false with no message, which makes btnSalvar_Click
        /// return silently. Text that cannot be parsed throws to the caller's catch.
        /// </summary>
        private bool ChecarData()
        {
            if (!string.IsNullOrEmpty(txtDataCadastro.Text.Trim()))
            {
                DateTime data = Convert.ToDateTime(txtDataCadastro.Text.Trim() + " " + ddlHora.SelectedValue.ToString() + ":" + ddlMinuto.SelectedValue.ToString());
                // A stored task dated before today cannot be saved again until its date is moved
                // to today or later.
                if (data.Date < DateTime.Today)
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "A data da tarefa não pode ser anterior ao dia de hoje!", true);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A page method callable from client script with session access. It returns an ordered
        /// list of points: the employee's start position, up to eight client addresses taken from
        /// the tasks, and the employee's end position. The company code is resolved through
        /// Utils.EmpresaDaSessao.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static object RetornarRotas(string codFunc, string codTarefa, string codCli, string codEmpr)
        {
            int _codEmpr = Utils.EmpresaDaSessao(codEmpr);
            int _codFunc = Convert.ToInt32(codFunc);
            int _codTarefa = Convert.ToInt32(codTarefa);
            int _codCli = Convert.ToInt32(codCli);
            
            List<TrajetoDTO> trajetos = new List<TrajetoDTO>();
            ClienteDTO clienteDTO = new ClienteDTO();
            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            TarefaBLL tarefaBLL = new TarefaBLL();

            TarefaDTO tarefaDTO = new TarefaDTO();
            List<TarefaDTO> lstTarefaDTO = new List<TarefaDTO>();

            // With no task id, the tasks are queried by employee, company and the current time
            // placed in DtHrCadTarefa.
            if (_codTarefa == 0)
            {
                tarefaDTO.CodFunc = _codFunc;
                tarefaDTO.CodEmpr = _codEmpr;
                tarefaDTO.DtHrCadTarefa = DateTime.Now;
                lstTarefaDTO = tarefaBLL.RetornarTodasTarefas(tarefaDTO, configuracaoDTO);
            }
            else
            {
                // With a task id, that task is loaded first, and it must exist because the first
                // element is taken. CodTarefa is then cleared and the loaded object is reused as
                // the filter, so its remaining filled fields narrow the second query.
                tarefaDTO.CodTarefa = _codTarefa;
                tarefaDTO.CodEmpr = _codEmpr;
                tarefaDTO = tarefaBLL.RetornarTodasTarefas(tarefaDTO, configuracaoDTO)[0];

                tarefaDTO.CodTarefa = 0;
                lstTarefaDTO = tarefaBLL.RetornarTodasTarefas(tarefaDTO, configuracaoDTO);
            }

            funcionarioDTO.CodEmpr = _codEmpr;
            // A zero codFunc falls back to the task's employee. In the no-task branch that value
            // is the same zero.
            if (_codFunc == 0)
                funcionarioDTO.CodFunc = tarefaDTO.CodFunc;
            else
                funcionarioDTO.CodFunc = _codFunc;

            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            funcionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO)[0];
            // The start point uses the login's initial coordinates. Commas become dots so values
            // stored with a decimal comma work as coordinates, for example "12,5" becomes "12.5".
            trajetos.Add(new TrajetoDTO() { CodFunc = _codFunc, Latitude = funcionarioDTO.Usuario.LatitudeLogIni.Replace(',', '.'), Longitude = funcionarioDTO.Usuario.LongitudeLogIni.Replace(',', '.') });

            // count starts at 1 and the loop breaks once it passes 8, so at most eight tasks add
            // client points. With ten tasks, the ninth and tenth are skipped.
            int count = 1;

            ClienteBLL clienteBLL = new ClienteBLL();
            foreach (var tarefa in lstTarefaDTO)
            {
                if (count > 8)
                {
                    break;
                }
                else
                {
                    // The shared configuration object is reused as the client filter, with its
                    // CodCli overwritten for each task.
                    configuracaoDTO.CodCli = tarefa.CodCli;
                    configuracaoDTO.CodEmpr = _codEmpr;
                    List<ClienteDTO> lstClienteDTO = new List<ClienteDTO>();
                    lstClienteDTO = clienteBLL.RetornarTodosClientes(configuracaoDTO);
                    // A missing client yields an empty ClienteDTO with CodCli 0, which adds no
                    // point. That value also stays in clienteDTO for the end-point check below.
                    clienteDTO = lstClienteDTO.Count > 0 ? lstClienteDTO[0] : new ClienteDTO();

                    if (clienteDTO.CodCli > 0)
                        trajetos.Add(new TrajetoDTO() { CodFunc = _codFunc, Latitude = clienteDTO.LatitudeEnd.Replace(',', '.'), Longitude = clienteDTO.LongitudeEnd.Replace(',', '.') });

                    count++;
                }
            }

            /* Trajeto final*/
            if (clienteDTO.CodCli > 0)
            {
                // The return leg is added only when the last client looked up exists. With no
                // tasks, or when the last client is missing, the route has no end point.
                trajetos.Add(new TrajetoDTO() { CodFunc = _codFunc, Latitude = funcionarioDTO.Usuario.LatitudeLogFim.Replace(',', '.'), Longitude = funcionarioDTO.Usuario.LongitudeLogFim.Replace(',', '.') });
            }

            // The page method infrastructure serializes the list to JSON for the calling script.
            return trajetos;
        }

        /// <summary>
        /// Deletes only when a task id is loaded, then redirects to this page without an id so it
        /// opens as a new task. With codTarefa at 0 the click does nothing.
        /// </summary>
        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            TarefaBLL tarefaBLL = new TarefaBLL();
            Utils utils = new Utils();
            ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            if (codTarefa > 0)
            {
                tarefaBLL.DeletarTarefa(new TarefaDTO() { CodTarefa = codTarefa, CodEmpr = codEmpr }, configuracaoDTO);
                Response.Redirect("Tarefa_Action.aspx");
            }
        }

        /// <summary>
        /// Locks the input controls of a finished task. The check-in box and all buttons are left
        /// as they were.
        /// </summary>
        private void Desabilitar()
        {
            txtDescricao.Enabled = false;
            ddlCliente.Enabled = false;
            ddlTarefaAtiva.Enabled = false;
            txtDataCadastro.Enabled = false;
            ddlHora.Enabled = false;
            ddlMinuto.Enabled = false;
            txtDatataHoraChekout.Enabled = false;
            txtObservacao.Enabled = false;
            fileUpload.Enabled = false;
        }
        /// <summary>
        /// Loads the company, whose Email object carries the sending settings, then the task, the
        /// employee and the selected client. It sets the subject, the recipients from txtEmail and
        /// the copy list, attaches the PDF when the task exists, and shows EnviarEmail's returned
        /// text, where an empty string means success.
        /// </summary>
        protected void btnGerarOS_Click(object sender, EventArgs e)
        {
            try
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                utils.PopularDadosConfiguracao(configuracaoDTO);
                EmpresaDTO empresaDTO = new EmpresaDTO();
                empresaDTO.CodEmpr = codEmpr;
                EmpresaBLL empresaBLL = new EmpresaBLL();
                // The first company returned for codEmpr is used.
                empresaDTO = empresaBLL.RetornarEmpresas(empresaDTO, configuracaoDTO)[0];

                TarefaDTO tarefaDTO = new TarefaDTO();
                tarefaDTO.CodTarefa = codTarefa;
                tarefaDTO.CodEmpr = codEmpr;
                TarefaBLL tarefaBLL = new TarefaBLL();
                List<TarefaDTO> lstTarefaDTO = new List<TarefaDTO>();
                lstTarefaDTO = tarefaBLL.RetornarTodasTarefas(tarefaDTO, configuracaoDTO);

                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                List<FuncionarioDTO> listaFuncionarioDTO = new List<FuncionarioDTO>();
                // The employee is queried by employee code only, with the fixed connection
                // settings.
                listaFuncionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(new FuncionarioDTO() { CodFunc = codFunc }, new ConfiguracaoDTO() { TipoBanco = 1, TipoConexao = 2 });

                empresaDTO.Email.Assunto = "Ordem de Serviço";

                ClienteBLL clienteBLL = new ClienteBLL();
                List<ClienteDTO> listaClienteDTO = new List<ClienteDTO>();
                listaClienteDTO = clienteBLL.RetornarTodosClientes(new ConfiguracaoDTO() { TipoBanco = 1, TipoConexao = 2, CodCli = Convert.ToInt32(ddlCliente.SelectedValue), CodEmpr = codEmpr });

                empresaDTO.Email.Destinatarios = txtEmail.Text.ToLower().Trim();
                // The copy list is the employee's login and the client's email, each lower-cased
                // and trimmed and joined by a comma. It is set only when the employee is found.
                if (listaFuncionarioDTO.Count > 0)
                    empresaDTO.Email.Cc = listaFuncionarioDTO[0].Usuario.LoginUsu.ToLower().Trim() + "," + listaClienteDTO[0].Email.ToLower().Trim();

                empresaDTO.Email.EmailHtml = true;
                // The PDF is generated only when the task query returns a row, and its file path
                // becomes the single attachment.
                if (lstTarefaDTO.Count > 0)
                {
                    empresaDTO.Email.Anexos = new List<string>();
                    empresaDTO.Email.Anexos.Add(GerarPDF(lstTarefaDTO[0]));
                }

                EmailBLL emailBLL = new EmailBLL();
                string erro = emailBLL.EnviarEmail(empresaDTO);

                if (erro == "")
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Email enviado com sucesso para: '" + txtEmail.Text.ToLower().Trim() + "'.", false);
                else
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, erro, true);
            }
            catch (Exception ex)
            {
                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, "Erro na aplicação WEB: " + ex.Message, true);
            }
        }

        /// <summary>
        /// Writes the PDF into a per-day folder under the OrdemServico setting and returns its full
        /// path. The order of the Add calls sets the layout: logo header, client block, a blank
        /// line, the analyst and date table with the description, a blank line, then the footer
        /// notice. All four tables are built before the file stream opens, so a lookup failure
        /// inside them throws before any file exists.
        /// </summary>
        public string GerarPDF(TarefaDTO tarefaDTO)
        {
            try
            {
                // A4 page with 25-point margins on every side.
                iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 25, 25, 25, 25);

                string arquivo = CriarPasta(System.Configuration.ConfigurationManager.AppSettings["OrdemServico"].ToString());
                // The seconds timestamp keeps names distinct between requests made in different
                // seconds.
                string nomeArquivo = "Torrinia-Ordem-Servico-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf";
                iTextSharp.text.pdf.PdfPTable cabecalho = Cabecalho();
                iTextSharp.text.pdf.PdfPTable detalhe = Conteudo(tarefaDTO);
                iTextSharp.text.pdf.PdfPTable itens = Itens(tarefaDTO);
                iTextSharp.text.pdf.PdfPTable rodape = Rodape();
                // GetInstance binds the writer to the document and the new file stream. Close
                // further down finishes the PDF and closes that stream.
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, new System.IO.FileStream(arquivo + nomeArquivo, System.IO.FileMode.Create));

                document.Open();
                document.AddAuthor("Torrinia");
                document.AddCreator("Torrinia");
                document.Add(cabecalho);
                document.Add(detalhe);
                document.Add(new iTextSharp.text.Phrase("\n"));
                document.Add(itens);
                document.Add(new iTextSharp.text.Phrase("\n"));
                document.Add(rodape);
                document.Add(new iTextSharp.text.Phrase("\n"));
                document.Close();
                return (arquivo + nomeArquivo).Trim();
            }
            catch (Exception ex)
            {
                // Rethrows only the message as a new Exception, which drops the original type and
                // stack. btnGerarOS_Click shows that message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A one-column table at 25% of the page width holding a borderless cell with the logo. The
        /// Logo setting must be an absolute URI, since it is passed to new Uri.
        /// </summary>
        private iTextSharp.text.pdf.PdfPTable Cabecalho()
        {
            iTextSharp.text.pdf.PdfPTable tabela1 = new iTextSharp.text.pdf.PdfPTable(1);
            tabela1.WidthPercentage = 25;

            iTextSharp.text.pdf.PdfPCell cell1 = new iTextSharp.text.pdf.PdfPCell();
            cell1.Rowspan = 8;
            cell1.Border = 0;

            string url = System.Configuration.ConfigurationManager.AppSettings["Logo"].ToString();
            iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(new Uri(url));

            cell1.AddElement(img);
            cell1.Image = img;
            tabela1.AddCell(cell1);

            return tabela1;
        }

        /// <summary>
        /// A four-column table at 90% width in which every cell spans all four columns, so each
        /// line of the client block is its own full-width row. The client comes from the page's
        /// selected client, not from tarefaDTO.CodCli, and the query must return at least one row.
        /// </summary>
        private iTextSharp.text.pdf.PdfPTable Conteudo(TarefaDTO tarefaDTO)
        {
            iTextSharp.text.pdf.PdfPTable tabela2 = new iTextSharp.text.pdf.PdfPTable(4);
            tabela2.WidthPercentage = 90;
            ClienteBLL clienteBLL = new ClienteBLL();
            List<ClienteDTO> listaClienteDTO = new List<ClienteDTO>();
            listaClienteDTO = clienteBLL.RetornarTodosClientes(new ConfiguracaoDTO() { TipoBanco = 1, TipoConexao = 2, CodCli = Convert.ToInt32(ddlCliente.SelectedValue), CodEmpr = codEmpr });

            iTextSharp.text.pdf.PdfPCell cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            // Leading blank lines push the client block below the logo.
            cell2.Phrase = new iTextSharp.text.Phrase("\n\n\n");
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("Faturar para: " + listaClienteDTO[0].NReduzCli.ToUpper().Trim());
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("Razão Social: " + listaClienteDTO[0].RazaoCli.ToUpper().Trim());
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("CNPJ: " + listaClienteDTO[0].CgcCpfCli.Trim());
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("Endereço: " + listaClienteDTO[0].LogrEnd.ToUpper().Trim());
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("Cidade-UF: " + listaClienteDTO[0].CidadeEnd.ToUpper().Trim() + " - " + listaClienteDTO[0].CodUf.ToUpper().Trim());
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("Solicitante: " + listaClienteDTO[0].NReduzCli.ToUpper().Trim());
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            cell2.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell2.Phrase = new iTextSharp.text.Phrase("\n\n");
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);

            cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Colspan = 4;
            cell2.Border = 0;
            // The order number is the task id left-padded with zeros to six digits, so 42 becomes
            // 000042.
            cell2.Phrase = new iTextSharp.text.Phrase("Ordem de Serviço Nro.: " + tarefaDTO.CodTarefa.ToString().PadLeft(6, '0'));
            // RGB 0, 0, 128 gives the number a navy color.
            cell2.Phrase.Font.Color = new iTextSharp.text.BaseColor(0, 0, 128);
            cell2.Phrase.Font.Size = 8;
            cell2.Phrase.Font.IsBold();
            tabela2.AddCell(cell2);
            return tabela2;
        }

        /// <summary>
        /// Two equal columns: a header row, a row with the employee name and the check-out date,
        /// then full-width rows for the services heading and the observations. The employee comes
        /// from the page's codFunc, not from the task.
        /// </summary>
        private iTextSharp.text.pdf.PdfPTable Itens(TarefaDTO tarefaDTO)
        {
            iTextSharp.text.pdf.PdfPTable tabela3 = new iTextSharp.text.pdf.PdfPTable(2);
            tabela3.WidthPercentage = 90;
            float[] widths = new float[] { 1f, 1f };
            tabela3.SetWidths(widths);

            iTextSharp.text.pdf.PdfPCell cell3 = new iTextSharp.text.pdf.PdfPCell();
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            List<FuncionarioDTO> listaFuncionarioDTO = new List<FuncionarioDTO>();
            listaFuncionarioDTO = funcionarioBLL.RetornarTodosFuncionarios(new FuncionarioDTO() { CodFunc = codFunc }, new ConfiguracaoDTO() { TipoBanco = 1, TipoConexao = 2 });

            string[] colunas = "Analista;Data".Split(';');
            // Name and date are joined with ';' and split back apart, so a ';' inside the name
            // would shift the date out of the second column. A task with no check-out has
            // DtHrCheckOut at MinValue and prints 01/01/0001.
            string[] dados = (listaFuncionarioDTO[0].NomeFunc.ToUpper().Trim() + ";" + tarefaDTO.DtHrCheckOut.ToString("dd/MM/yyyy")).Split(';');
            
            // One cell object is reused for both headers with a new phrase on each pass.
            // PdfPTable.AddCell copies the cell, so each column keeps its own text.
            for (int i = 0; i < 2; i++)
            {
                cell3.BorderWidth = 1;
                cell3.Phrase = new iTextSharp.text.Phrase(colunas[i]);
                cell3.Phrase.Font.IsBold();
                cell3.Phrase.Font.Size = 8;
                // Horizontal alignment 1 centers the text in the cell.
                cell3.HorizontalAlignment = 1;
                cell3.VerticalAlignment = 1;
                tabela3.AddCell(cell3);
            }

            cell3 = new iTextSharp.text.pdf.PdfPCell();
            for (int i = 0; i < 2; i++)
            {
                cell3.BorderWidth = 1;
                cell3.Phrase = new iTextSharp.text.Phrase(dados[i]);
                cell3.Phrase.Font.IsBold();
                cell3.Phrase.Font.Size = 8;
                cell3.HorizontalAlignment = 1;
                cell3.VerticalAlignment = 1;
                tabela3.AddCell(cell3);
            }

            cell3 = new iTextSharp.text.pdf.PdfPCell();
            cell3.Colspan = 7;
            cell3.Border = 0;
            cell3.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell3.Phrase = new iTextSharp.text.Phrase("");
            cell3.Phrase.Font.Size = 8;
            cell3.Phrase.Font.IsBold();
            tabela3.AddCell(cell3);

            cell3 = new iTextSharp.text.pdf.PdfPCell();
            cell3.Colspan = 7;
            cell3.Border = 0;
            cell3.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell3.Phrase = new iTextSharp.text.Phrase("Descrição Serviços");
            cell3.Phrase.Font.Size = 8;
            cell3.Phrase.Font.IsBold();
            cell3.HorizontalAlignment = 0;
            tabela3.AddCell(cell3);

            cell3 = new iTextSharp.text.pdf.PdfPCell();
            cell3.Colspan = 7;
            cell3.Border = 1;
            cell3.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell3.Phrase = new iTextSharp.text.Phrase("");
            cell3.Phrase.Font.Size = 8;
            cell3.Phrase.Font.IsBold();
            tabela3.AddCell(cell3);

            cell3 = new iTextSharp.text.pdf.PdfPCell();
            cell3.Colspan = 7;
            cell3.Border = 0;
            cell3.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            // Observacoes must be non-null here, or ToUpper throws into GerarPDF's catch.
            cell3.Phrase = new iTextSharp.text.Phrase(tarefaDTO.Observacoes.ToUpper().Trim());
            cell3.Phrase.Font.Size = 8;
            cell3.Phrase.Font.IsBold();
            cell3.HorizontalAlignment = 0;
            tabela3.AddCell(cell3);
            return tabela3;
        }

        /// <summary>
        /// Four columns at 90% width with two full-width rows. Border 1 draws only the top edge,
        /// giving a rule above the notice text from AvisoOrdemServico.
        /// </summary>
        private iTextSharp.text.pdf.PdfPTable Rodape()
        {
            iTextSharp.text.pdf.PdfPTable tabela4 = new iTextSharp.text.pdf.PdfPTable(4);
            tabela4.WidthPercentage = 90;

            iTextSharp.text.pdf.PdfPCell cell4 = new iTextSharp.text.pdf.PdfPCell();
            cell4.Colspan = 4;
            cell4.Border = 1;
            cell4.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell4.Phrase = new iTextSharp.text.Phrase("");
            cell4.Phrase.Font.Size = 8;
            cell4.Phrase.Font.IsBold();
            tabela4.AddCell(cell4);

            cell4 = new iTextSharp.text.pdf.PdfPCell();
            cell4.Colspan = 4;
            cell4.Border = 0;
            cell4.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell4.Phrase = new iTextSharp.text.Phrase(AvisoOrdemServico());
            cell4.Phrase.Font.Size = 8;
            cell4.Phrase.Font.IsBold();
            tabela4.AddCell(cell4);
            return tabela4;
        }

        private string CriarPasta(string url)
        {
            // Será criado uma pasta com o ano atual, dentro dela o mês atual e sucessivamente o dia atual
            try
            {
                string pasta = "";
                // Month and day are not zero-padded, so month 3, day 5 gives the segments 3 and 5
                // rather than 03 and 05. The url setting must end with a separator, since it is
                // joined directly to the year.
                pasta = url + DateTime.Now.Year.ToString() + System.IO.Path.DirectorySeparatorChar + DateTime.Now.Month.ToString() + System.IO.Path.DirectorySeparatorChar + DateTime.Now.Day.ToString() + System.IO.Path.DirectorySeparatorChar;

                // CreateDirectory builds every missing level of the path in one call.
                if (!System.IO.Directory.Exists(pasta))
                    System.IO.Directory.CreateDirectory(pasta);

                return pasta;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds the fixed footer notice as one string. Its \n breaks become line breaks inside
        /// the PDF phrase.
        /// </summary>
        private string AvisoOrdemServico()
        {
            string aviso = string.Empty;
            aviso += "IMPORTANTE: POR FAVOR, LEIA ATENTAMENTE: \n";
            aviso += "\n";
            aviso += "ACEITAÇÄO DOS SERVIÇOS\n";
            aviso += "- Qualquer questionamento sobre as atividades realizadas e acima descritas deverá ser notificado formalmente à Torrinia no prazo máximo de 24 horas;\n";
            aviso += "- O não pronunciamento da sua empresa através do e-mail no prazo máximo de 24 horas, implica na aceitação total e irrestrita dos serviços aqui apresentados, ficando estes devidos de quitação financeira;\n";
            aviso += "\n";
            aviso += "FATURAMENTO\n";
            aviso += "- Todos os serviços descritos nesta Ordem de Serviço serão faturados contra a empresa contratante abaixo assinada CLIENTE com vencimento para dia 10 do mës subsequente (no caso de HORAS AVULSAS), com o(s) vencimento(s) acordado(s) em proposta comercial (no caso de PROJETO FECHADO) ou ainda de acordo com o contrato de HELP-DESK;\n";
            aviso += "- As atividades realizadas fora do horário comercial terão acréscimo de 50% no valor da hora técnica, durante a semana e sábados. Aos domingos e feriados terão acréscimo de 100%;\n";
            aviso += "\n";
            aviso += "GARANTIA DOS SERVIÇOS PRESTADOS\n";
            aviso += "- Todas as atividades realizadas pela Torrinia têm 90 (noventa) dias de garantia a contar da data desta Ordem de Serviço, desde que mantidas as mesmas características do cenário técnico e operacional existente no momento da execuçäo dos mesmos (da data desta OS), conforme reza o Artigo 26 do Código de Defesa do Consumidor - Lei 8078/90;\n";
            aviso += "\n\n";
            return aviso;
        }
    }
}
