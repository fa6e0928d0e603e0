/*
 * Edits one client record. Page_Load reads the company code from session and the client code from
 * the id query value. On the first request it either fills the form from the stored client or
 * leaves it blank for a new one, and in both cases it loads the employee drop-down.
 * btnSalvar_Click copies the form into a ClienteDTO through PopularDadosCliente, inserts when the
 * client code is 0 and updates otherwise, then returns to Clientes.aspx unless the BLL reports an
 * error in ConfiguracaoDTO.Erro. RetornarCliente is a static page method that gives script callers
 * the same client lookup.
 */
using System;
using System.Collections.Generic;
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
    public partial class Cliente_Action : System.Web.UI.Page
    {

        #region Atributos

        /// <summary>
        /// Company code taken from session on every request; it scopes both the employee list and
        /// the client lookup.
        /// </summary>
        private Int32 codEmpr = 0;
        /// <summary>
        /// Client being edited, read from the id query value. The value 0 means a new client and
        /// decides insert versus update and the button text.
        /// </summary>
        private Int32 codCli = 0;

        #endregion

        #region Metodos

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {

                // This runs on every request, postbacks included, so the click handler sees the
                // value. A missing session entry throws, and the catch shows the message.
                codEmpr = Convert.ToInt32(Session["CodEmpr"].ToString());

                // The id is also re-read on each postback, because the page object and its fields
                // are rebuilt per request. A non-numeric id throws into the catch.
                if (Request.QueryString["id"] != null)
                    codCli = Convert.ToInt32(Request.QueryString["id"].ToString());

                // Placeholders, required flags and the initial data load happen only on the first
                // GET, so postbacks keep what the user typed.
                if (!IsPostBack)
                {
                    txtCpfCnpj.Attributes.Add("placeholder", "Digite o CPF ou CNPJ");
                    txtRazaoSocial.Attributes.Add("placeholder", "Digite a Razão Social");
                    txtRazaoSocial.Attributes.Add("required", "required");
                    txtNomeFantasia.Attributes.Add("placeholder", "Digite o Nome Fantasia");
                    txtNomeFantasia.Attributes.Add("required", "required");
                    txtLogradouro.Attributes.Add("placeholder", "Digite o logradouro");
                    txtLogradouro.Attributes.Add("required", "required");

                    multiview.ActiveViewIndex = 0;

                    // With an id, the form is filled from the stored client and the employee list
                    // preselects that client's employee.
                    if (codCli != 0)
                    {
                        CarregarDados();
                        btnSalvar.Text = "Atualizar";
                    }
                    else
                    {
                        // For a new client, the employee drop-down is filled with "0" passed as
                        // the value to select.
                        PopularFuncionario("0");
                    }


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
                // Each save builds a fresh ConfiguracaoDTO. The BLL reports failure through its
                // Erro property rather than by throwing, so Erro is checked after the call.
                utils.PopularDadosConfiguracao(configuracaoDTO);
                configuracaoDTO.CodCli = codCli;
                configuracaoDTO.CodEmpr = codEmpr;

                ClienteDTO clienteDTO = new ClienteDTO();
                PopularDadosCliente(clienteDTO);
                ClienteBLL clienteBLL = new ClienteBLL();

                if (codCli == 0)
                    clienteBLL.InserirCliente(clienteDTO, configuracaoDTO);
                else
                    clienteBLL.AlterarCliente(clienteDTO, configuracaoDTO);

                // Redirect happens only on success; on error the form stays filled so the user can
                // correct it.
                if (!string.IsNullOrEmpty(configuracaoDTO.Erro))
                {
                    Help.MostrarMensagem(ref pnlAviso, ref lblAviso, configuracaoDTO.Erro, false);
                }
                else
                {
                    Response.Redirect("Clientes.aspx");
                }
            }
            catch (Exception ex)
            {

                Help.MostrarMensagem(ref pnlAviso, ref lblAviso, ex.Message, false);
            }
        }

        /// <summary>
        /// Copies the form into the DTO. Names, address, city, district and state are upper-cased,
        /// and e-mail is lower-cased and trimmed, so stored text has one case. CPF/CNPJ, phone and
        /// CEP are kept as typed.
        /// </summary>
        private void PopularDadosCliente(ClienteDTO clienteDTO)
        {
            clienteDTO.RazaoCli = txtRazaoSocial.Text.ToUpper();
            clienteDTO.NReduzCli = txtNomeFantasia.Text.ToUpper();
            clienteDTO.CgcCpfCli = txtCpfCnpj.Text;
            clienteDTO.IeCli = txtInscricaoEstadual.Text;
            clienteDTO.LogrEnd = txtLogradouro.Text.ToUpper();
            clienteDTO.Tel1Cli = txtTelefone.Text;
            clienteDTO.Cep = txtCep.Text;
            clienteDTO.LogrEnd = txtLogradouro.Text.ToUpper();
            clienteDTO.NumEnd = txtNumero.Text;
            clienteDTO.ComplEnd = txtComplemento.Text;
            clienteDTO.CidadeEnd = txtCidade.Text.ToUpper();
            clienteDTO.BairroEnd = txtBairro.Text.ToUpper();
            clienteDTO.CodUf = txtUf.Text.ToUpper();
            clienteDTO.FlagAtivoCli = Convert.ToInt32(ddlClienteAtivo.SelectedValue);
            // The registration time is stamped with the current time on every save, updates
            // included.
            clienteDTO.DtHrCadCli = DateTime.Now;
            clienteDTO.CodCli = codCli;
            clienteDTO.LatitudeEnd = txtLatitude.Text.Trim();
            clienteDTO.LongitudeEnd = txtLongitude.Text.Trim();
            clienteDTO.Email = txtEmail.Text.ToLower().Trim();

            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            // The selected employee becomes the client's Funcionario. A non-numeric SelectedValue
            // makes Convert.ToInt32 throw, which btnSalvar_Click catches and shows.
            funcionarioDTO.CodFunc = Convert.ToInt32(ddlFuncionario.SelectedValue);
            clienteDTO.Funcionario = funcionarioDTO;

        }

        /// <summary>
        /// Loads the client by setting CodCli and CodEmpr on the configuration and taking the first
        /// element the BLL returns. An empty result makes the [0] index throw, and Page_Load's
        /// catch reports it.
        /// </summary>
        private void CarregarDados()
        {

            Utils utils = new Utils();
            var configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodCli = codCli;
            configuracaoDTO.CodEmpr = codEmpr;

            ClienteBLL clienteBLL = new ClienteBLL();
            var clienteDTO = clienteBLL.RetornarTodosClientes(configuracaoDTO)[0];

            txtRazaoSocial.Text = clienteDTO.RazaoCli;
            txtNomeFantasia.Text = clienteDTO.NReduzCli;
            txtCpfCnpj.Text = clienteDTO.CgcCpfCli;
            txtInscricaoEstadual.Text = clienteDTO.IeCli;
            txtLogradouro.Text = clienteDTO.LogrEnd;
            txtTelefone.Text = clienteDTO.Tel1Cli;
            txtCep.Text = clienteDTO.Cep;
            txtLogradouro.Text = clienteDTO.LogrEnd;
            txtNumero.Text = clienteDTO.NumEnd;
            txtComplemento.Text = clienteDTO.ComplEnd;
            txtCidade.Text = clienteDTO.CidadeEnd;
            txtBairro.Text = clienteDTO.BairroEnd;
            txtUf.Text = clienteDTO.CodUf;

            // The flag is stored as an integer and selected by its string form. If that string is
            // not among the drop-down items, the setter throws.
            ddlClienteAtivo.SelectedValue = clienteDTO.FlagAtivoCli.ToString();
            // Display only, formatted as day/month/year; this field is not read back when saving.
            txtDataCadastro.Text = clienteDTO.DtHrCadCli.ToString("dd/MM/yyyy");
            txtLatitude.Text = clienteDTO.LatitudeEnd;
            txtLongitude.Text = clienteDTO.LongitudeEnd;
            txtEmail.Text = clienteDTO.Email.Trim();

            PopularFuncionario(clienteDTO.Funcionario.CodFunc.ToString());
        }


        /// <summary>
        /// Static page method callable from client script; EnableSession lets it reach session
        /// state. The company code passes through Utils.EmpresaDaSessao rather than being used as
        /// given. A non-numeric codCli throws out of the method, since there is no catch here.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static Object RetornarCliente(string codCli, string codEmpr)
        {
            Utils utils = new Utils();
            var configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);
            configuracaoDTO.CodCli = Convert.ToInt32(codCli);
            configuracaoDTO.CodEmpr = Utils.EmpresaDaSessao(codEmpr);

            ClienteBLL clienteBLL = new ClienteBLL();
            var clienteDTO = clienteBLL.RetornarTodosClientes(configuracaoDTO)[0];

            // The DTO object is serialized into the response for the script caller.
            return clienteDTO;
        }

        /// <summary>
        /// Fills ddlFuncionario with the company's employees, using CodFunc as value and NomeFunc
        /// as text, and passes valor as the value to select. The company filter travels on the
        /// FuncionarioDTO, not on the configuration.
        /// </summary>
        private void PopularFuncionario(String valor)
        {
            Utils utils = new Utils();
            var configuracaoDTO = new ConfiguracaoDTO();
            utils.PopularDadosConfiguracao(configuracaoDTO);

            var funcionarioDTO = new FuncionarioDTO();
            funcionarioDTO.CodEmpr = codEmpr;
            var funcionarioBLL = new FuncionarioBLL();
            List<FuncionarioDTO> listFuncionarios = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO);

            DropDownLists.PopularDropDownList(ddlFuncionario, listFuncionarios,
                           valor, "CodFunc", "NomeFunc");
        }

        #endregion

    }
}
