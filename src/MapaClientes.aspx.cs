/*
 * Serves a page that shows clients and employee routes on a map. On first load it fills an
 * employee dropdown from the session's company, profile and employee codes. It also exposes static
 * page methods that client script calls to fetch clients, route history, client–history pairs and
 * one employee's route for a date. Each method fills a ConfiguracaoDTO through
 * Utils.PopularDadosConfiguracao and sets its company code before calling the BLL classes. The
 * session profile codes 3, 4 and 5 narrow what is returned: 3 reaches subordinates and their
 * subordinates, 4 only direct subordinates, and 5 only the user's own rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using Torrinia.BLL;
using Torrinia.DTO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Torrinia
{
    /// <summary>
    /// Code-behind page whose server-side state lives only within a single first-load request; the
    /// web methods below are static and read everything again from the session or their arguments.
    /// </summary>
    public class MapaClientes : System.Web.UI.Page
    {
        protected MultiView multiview;
        protected View view;
        protected DropDownList ddlFuncionario;
        protected TextBox txtDataTrajeto;

        /// <summary>
        /// These are filled only when the request is not a postback, so on postbacks they stay 0.
        /// </summary>
        private int codFunc = 0, codUsu = 0, codPerfil = 0;

        int codEmpr = 0;

        /// <summary>
        /// Builds the employee dropdown on first load: it loads all company employees, narrows them
        /// by profile, binds names to CodFunc values and picks the initial selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception during loading is swallowed by the empty catch, so the page still
            // renders with whatever controls were filled before the failure.
            try
            {
                if (!IsPostBack)
                {
                    codEmpr = Convert.ToInt32(Session["CodEmpr"]);
                    codPerfil = Convert.ToInt32(Session["CodPerfil"]);
                    codUsu = Convert.ToInt32(Session["CodUsu"]);
                    codFunc = Convert.ToInt32(Session["CodFunc"]);
                    // Attaches the client-side MascaraData handler to each keystroke in the route
                    // date box.
                    txtDataTrajeto.Attributes.Add("onkeyup", "MascaraData(this, event);");
                    multiview.ActiveViewIndex = 0;

                    // Obtendo as configurações do sistema.
                    Torrinia.Utilitarios.Utils u = new Torrinia.Utilitarios.Utils();
                    ConfiguracaoDTO configuracao = new ConfiguracaoDTO();
                    u.PopularDadosConfiguracao(configuracao);

                    // Populando o dropdownlist de funcionário.
                    configuracao.CodEmpr = codEmpr;
                    FuncionarioDTO dto = new FuncionarioDTO();
                    dto.CodEmpr = codEmpr;
                    int codFuncGestor = 0;
                    FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                    List<FuncionarioDTO> funcionarios = new List<FuncionarioDTO>();
                    funcionarios = funcionarioBLL.RetornarTodosFuncionarios(dto, configuracao);

                    // For profile 3, the direct subordinates of the logged-in employee are kept,
                    // plus whatever the BLL returns for each of them. If there are no direct
                    // subordinates, the full company list is left in place.
                    if (codPerfil == 3)
                    {
                        if (funcionarios.Count > 0)
                        {
                            List<FuncionarioDTO> funcionariosGestor = funcionarios.Where(Subordinado => Subordinado.CodGestorFunc == codFunc).ToList();
                            if (funcionariosGestor.Count > 0)
                            {
                                // The loop walks a ToList snapshot, so rows appended by Concat
                                // inside the loop are not visited. For example, with direct
                                // reports 10 and 11, only those two drive extra lookups, one with
                                // CodGestorFunc 10 and one with 11.
                                foreach (FuncionarioDTO direto in funcionariosGestor.ToList())
                                {
                                    codFuncGestor = direto.CodFunc;
                                    dto.CodGestorFunc = codFuncGestor;
                                    funcionariosGestor = funcionariosGestor.Concat(funcionarioBLL.RetornarTodosFuncionarios(dto, configuracao)).ToList();
                                }
                                if (funcionariosGestor.Count > 0)
                                    funcionarios = funcionariosGestor;
                            }
                        }
                    }
                    // Profile 4 keeps only direct subordinates, so an employee with none gets an
                    // empty dropdown.
                    if (codPerfil == 4)
                    {
                        if (funcionarios.Count > 0)
                            funcionarios = funcionarios.Where(Subordinado => Subordinado.CodGestorFunc == codFunc).ToList();
                    }
                    ddlFuncionario.Items.Clear();
                    ddlFuncionario.DataSource = funcionarios;
                    ddlFuncionario.DataTextField = "NomeFunc";
                    ddlFuncionario.DataValueField = "CodFunc";
                    ddlFuncionario.DataBind();
                    // Profile 5 preselects the user's own employee code and, on the next line,
                    // disables the list; other profiles get value "0" preselected.
                    ddlFuncionario.SelectedValue = (codPerfil == 5) ? codFunc.ToString() : "0";
                    ddlFuncionario.Enabled = (codPerfil == 5) ? false : true;


                }
            }
            catch
            {

            }
        }

        #region "MÉTODOS WEB - INDEX"

        /// <summary>
        /// Page method returning every client the BLL gives for the company resolved by
        /// Utils.EmpresaDaSessao from the posted code.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static Object RetornarClientes(String codEmpr)
        {
            Torrinia.Utilitarios.Utils u = new Torrinia.Utilitarios.Utils();
            ConfiguracaoDTO configuracao = new ConfiguracaoDTO();
            u.PopularDadosConfiguracao(configuracao);

            configuracao.CodEmpr = Torrinia.Utilitarios.Utils.EmpresaDaSessao(codEmpr);
            ClienteBLL clienteBLL = new ClienteBLL();

            return clienteBLL.RetornarTodosClientes(configuracao);
        }

        /// <summary>
        /// Returns route history for the company, stamped with the current time. Profile 5 receives
        /// only rows whose CodUsu equals the session user; every other profile gets the full BLL
        /// result.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static Object RetornarFuncionarios(String codEmpr)
        {
            // Session values are readable here only because the attribute enables session for this
            // static method.
            int codPerfil = Convert.ToInt32(HttpContext.Current.Session["CodPerfil"]), codUsu = Convert.ToInt32(HttpContext.Current.Session["CodUsu"]);
            Torrinia.Utilitarios.Utils u = new Torrinia.Utilitarios.Utils();
            ConfiguracaoDTO configuracao = new ConfiguracaoDTO();
            u.PopularDadosConfiguracao(configuracao);

            HistoricoTrajetoDTO dto = new HistoricoTrajetoDTO();
            dto.DtHrHistorico = DateTime.Now;
            dto.CodEmpr = Torrinia.Utilitarios.Utils.EmpresaDaSessao(codEmpr);
            HistoricoTrajetoBLL historicoTrajetoBLL = new HistoricoTrajetoBLL();
            List<HistoricoTrajetoDTO> historico = new List<HistoricoTrajetoDTO>();

            if (codPerfil != 5)
                historico = historicoTrajetoBLL.RetornarTrajetoPorFuncionarioEmpresa(dto, configuracao);
            else
                historico = historicoTrajetoBLL.RetornarTrajetoPorFuncionarioEmpresa(dto, configuracao).Where(Historico => Historico.CodUsu == codUsu).ToList();

            return historico;
        }

        /// <summary>
        /// Pairs clients with route history rows and then narrows the pairs by profile. The shape
        /// of the result differs by branch: profiles 3 and 4 return objects wrapping a pair, while
        /// the other profiles return the pairs themselves.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static Object RetornarClientesFuncionarios(String codEmpr)
        {
            int codPerfil = Convert.ToInt32(HttpContext.Current.Session["CodPerfil"]), codUsu = Convert.ToInt32(HttpContext.Current.Session["CodUsu"]), codFunc = Convert.ToInt32(HttpContext.Current.Session["CodFunc"]);
            ConfiguracaoDTO configuracao = new ConfiguracaoDTO();
            configuracao.CodEmpr = Torrinia.Utilitarios.Utils.EmpresaDaSessao(codEmpr);

            Torrinia.Utilitarios.Utils u = new Torrinia.Utilitarios.Utils();
            u.PopularDadosConfiguracao(configuracao);

            List<ClienteDTO> listaClientes = new List<ClienteDTO>();
            ClienteBLL clienteBLL = new ClienteBLL();
            listaClientes = clienteBLL.RetornarTodosClientes(configuracao);

            HistoricoTrajetoDTO dto = new HistoricoTrajetoDTO();
            dto.DtHrHistorico = DateTime.Now;
            dto.CodEmpr = Convert.ToInt32(codEmpr);
            List<HistoricoTrajetoDTO> historico = new List<HistoricoTrajetoDTO>();
            HistoricoTrajetoBLL historicoTrajetoBLL = new HistoricoTrajetoBLL();
            historico = historicoTrajetoBLL.RetornarTrajetoPorFuncionarioEmpresa(dto, configuracao);

            // The join key is the company code, so every client is paired with every history row
            // of the same company. Three clients and four history rows give twelve pairs. The
            // member named Funcionario holds a history row.
            var resultado = listaClientes
                .Join(historico, Cliente => Cliente.CodEmpr, Funcionario => Funcionario.CodEmpr,
                (Cliente, Funcionario) => new
                {
                    Cliente,
                    Funcionario
                })
                .ToList();
            if (codPerfil == 3)
            {
                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                funcionarioDTO.CodEmpr = Convert.ToInt32(codEmpr);
                funcionarioDTO.CodGestorFunc = codFunc;
                List<FuncionarioDTO> listaGestores = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracao);
                // Keeps pairs whose history row belongs to a direct subordinate, then joins again
                // on CodFunc with the history. A pair is therefore repeated once per history row
                // of that employee, so two rows for employee 10 yield two copies.
                var resultado2 = resultado
                .Join(listaGestores, ClienteFuncionario => ClienteFuncionario.Funcionario.CodFunc, Funcionario => Funcionario.CodFunc,
                (ClienteFuncionario, Funcionario) => new
                {
                    ClienteFuncionario,
                    Funcionario
                })
                .Join(historico, e => e.Funcionario.CodFunc, Historico => Historico.CodFunc,
                (e, Historico) => new
                {
                    e.ClienteFuncionario
                })
                .ToList();
                if (listaGestores.Count > 0)
                {
                    FuncionarioBLL funcionarioBLL2 = new FuncionarioBLL();
                    FuncionarioDTO funcionarioDTO2 = new FuncionarioDTO();
                    funcionarioDTO2.CodEmpr = Convert.ToInt32(codEmpr);
                    // Second level: takes all company employees whose CodGestorFunc matches any
                    // direct subordinate, meaning subordinates of subordinates.
                    List<FuncionarioDTO> listaGestores2 = funcionarioBLL2.RetornarTodosFuncionarios(funcionarioDTO2, configuracao).Where(Funcionario => listaGestores.Any(Gestor => Gestor.CodFunc == Funcionario.CodGestorFunc)).ToList();
                    // Same two joins as the first level, producing the same anonymous shape, which
                    // is what lets Concat below merge both lists.
                    var resultado3 = resultado
                    .Join(listaGestores2, ClienteFuncionario => ClienteFuncionario.Funcionario.CodFunc, Funcionario => Funcionario.CodFunc,
                    (ClienteFuncionario, Funcionario) => new
                    {
                        ClienteFuncionario,
                        Funcionario
                    })
                    .Join(historico, e => e.Funcionario.CodFunc, Historico => Historico.CodFunc,
                    (e, Historico) => new
                    {
                        e.ClienteFuncionario
                    })
                    .ToList();
                    resultado2 = resultado2.Concat(resultado3).ToList();
                }
                // The profile 3 result is returned without the count limit used in the final
                // branch.
                return resultado2;
            }
            else if (codPerfil == 4)
            {
                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                funcionarioDTO.CodEmpr = Convert.ToInt32(codEmpr);
                funcionarioDTO.CodGestorFunc = codFunc;
                // Profile 4 uses only the direct level, with the same duplication per history row
                // as profile 3.
                List<FuncionarioDTO> listaGestores = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracao);
                var resultado2 = resultado
                .Join(listaGestores, ClienteFuncionario => ClienteFuncionario.Funcionario.CodFunc, Funcionario => Funcionario.CodFunc,
                (ClienteFuncionario, Funcionario) => new
                {
                    ClienteFuncionario,
                    Funcionario
                })
                .Join(historico, e => e.Funcionario.CodFunc, Historico => Historico.CodFunc,
                (e, Historico) => new
                {
                    e.ClienteFuncionario
                })
                .ToList();
                return resultado2;
            }
            else
            {
                if (codPerfil == 5)
                    resultado = resultado.Where(ClienteFuncionario => ClienteFuncionario.Funcionario.CodUsu == codUsu).ToList();

                // Profiles other than 3 and 4 get at most the first 108 pairs, after profile 5 has
                // been narrowed to the session user.
                return resultado.Take(108).ToList();
            }
        }

        /// <summary>
        /// Returns one employee's route history for a given date. It looks up the employee first,
        /// because the history is queried by that employee's user code, not by CodFunc.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static Object RetornarTrajeto(String codEmpr, String codFunc, String data)
        {
            Torrinia.Utilitarios.Utils u = new Torrinia.Utilitarios.Utils();
            ConfiguracaoDTO configuracao = new ConfiguracaoDTO();
            u.PopularDadosConfiguracao(configuracao);

            configuracao.CodEmpr = Torrinia.Utilitarios.Utils.EmpresaDaSessao(codEmpr);
            FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
            funcionarioDTO.CodEmpr = Convert.ToInt32(codEmpr);
            funcionarioDTO.CodFunc = Convert.ToInt32(codFunc);
            FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
            // Takes the first matching employee; an empty result makes the [0] index throw
            // ArgumentOutOfRangeException.
            FuncionarioDTO funcionario = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracao)[0];

            HistoricoTrajetoDTO dto = new HistoricoTrajetoDTO();
            dto.CodEmpr = funcionario.CodEmpr;
            dto.CodUsu = funcionario.Usuario.CodUsu;
            // The date text is parsed with the server's current culture, and text that does not
            // parse throws FormatException.
            dto.DtHrHistorico = Convert.ToDateTime(data);
            HistoricoTrajetoBLL historicoTrajetoBLL = new HistoricoTrajetoBLL();
            List<HistoricoTrajetoDTO> historico = historicoTrajetoBLL.RetornarHistorico(dto, configuracao);
            return historico;
        }

        #endregion
    }
}
