/*
 * Builds the task calendar for the signed-in user. After the page's controls have loaded, it reads
 * the profile, employee and company codes from session and an optional employee code from the "p"
 * query value. It keeps that code only when the viewer may see that employee, and chooses which
 * tasks to load by profile. It then writes one inline jQuery script into `literal`. The script
 * sets up a FullCalendar with one event per task, plus draggable external events and a colour
 * picker. The class fields are set per request here and are not read after the script is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Torrinia.DTO;
using Torrinia.BLL;
using Torrinia.Utilitarios;

namespace Torrinia
{
    public partial class Calendario : System.Web.UI.Page
    {
        private int codPerfil = 0;
        private int codFunc = 0;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            // Convert.ToInt32 turns a missing session value (null) into 0, so a request without
            // these keys runs with profile 0 and employee 0 rather than throwing.
            codPerfil = Convert.ToInt32(Session["CodPerfil"]);
            codFunc = Convert.ToInt32(Session["CodFunc"]);
            int codEmpr = Convert.ToInt32(Session["CodEmpr"]);
            string codFunci = "";

            // The "p" query value asks for one employee's calendar; a missing value or "0" both
            // mean no specific employee.
            if (Request.QueryString["p"] != null)
                codFunci = Request.QueryString["p"].ToString();

            // Profiles 3 and 4 can only view an employee they manage, so the requested code is
            // cleared when that check fails.
            if ((codPerfil == 3 || codPerfil == 4) && codFunci != "" && codFunci != "0")
            {
                List<FuncionarioDTO> funcionarios = new FuncionarioBLL().RetornarTodosFuncionarios(new FuncionarioDTO { CodEmpr = codEmpr }, new ConfiguracaoDTO { TipoBanco = 1, TipoConexao = 2 });
                // The code is kept if that employee's manager is the viewer. For profile 3 it is
                // also kept if the employee's manager is in turn managed by the viewer. Example:
                // the viewer is 10 and employee 25 reports to 12, who reports to 10. Profile 3
                // keeps "25"; profile 4 clears it.
                if (!funcionarios.Any(f => f.CodFunc.ToString() == codFunci && (f.CodGestorFunc == codFunc || (codPerfil == 3 && funcionarios.Any(g => g.CodFunc == f.CodGestorFunc && g.CodGestorFunc == codFunc)))))
                    codFunci = "";
            }

            TarefaDTO tarefaDTO = new TarefaDTO();
            tarefaDTO.CodEmpr = codEmpr;

            // Profile 5 is always limited to its own tasks, whatever "p" asked for.
            if (codPerfil == 5)
                tarefaDTO.CodFunc = codFunc;
            else
                if (codFunci != "" && codFunci != "0")
                    tarefaDTO.CodFunc = Convert.ToInt32(codFunci);

            IList<TarefaDTO> listaTarefas = new List<TarefaDTO>();
            TarefaBLL tarefaBLL = new TarefaBLL();

            // Profiles 1 and 2, or any request still carrying a valid employee code, load tasks
            // straight from the filter DTO: the company, plus the employee when one is set.
            if (codPerfil == 1 || codPerfil == 2 || (codFunci != "" && codFunci != "0"))
                listaTarefas = tarefaBLL.RetornarTodasTarefas(tarefaDTO, new ConfiguracaoDTO { TipoBanco = 1, TipoConexao = 2 });
            else
            {
                Utils utils = new Utils();
                ConfiguracaoDTO configuracaoDTO = new ConfiguracaoDTO();
                // This configuration is filled from shared settings, unlike the inline
                // ConfiguracaoDTO literals used for the other task and employee queries.
                utils.PopularDadosConfiguracao(configuracaoDTO);

                FuncionarioDTO funcionarioDTO = new FuncionarioDTO();
                funcionarioDTO.CodGestorFunc = codFunc;
                funcionarioDTO.CodEmpr = codEmpr;
                FuncionarioBLL funcionarioBLL = new FuncionarioBLL();
                // The request asks for employees whose manager is the viewer; the list of codes
                // built next is the viewer plus each returned employee. Example: viewer 10 with
                // reports 11 and 12 gives [10, 11, 12].
                List<FuncionarioDTO> listaFunc = funcionarioBLL.RetornarTodosFuncionarios(funcionarioDTO, configuracaoDTO);
                configuracaoDTO.ListCodFunc = new List<int>();
                configuracaoDTO.ListCodFunc.Add(codFunc);

                if (listaFunc.Count > 0)
                {
                    foreach (FuncionarioDTO funcDTO in listaFunc)
                        configuracaoDTO.ListCodFunc.Add(funcDTO.CodFunc);
                }

                listaTarefas = tarefaBLL.RetornarTarefasFuncionarioPorGestor(codEmpr, configuracaoDTO);

                // For profile 3 the task list is rebuilt with two levels of reports. It holds
                // tasks of employees managed directly by the viewer, and tasks of employees
                // managed by one of those direct reports.
                if (codPerfil == 3)
                {
                    listaTarefas = tarefaBLL.RetornarTodasTarefas(tarefaDTO, new ConfiguracaoDTO { TipoBanco = 1, TipoConexao = 2 });
                    // The inner join drops any task whose employee is not in listaFunc. The filter
                    // then keeps only those whose manager is the viewer.
                    listaTarefas = listaTarefas.Join(listaFunc, Tarefa => Tarefa.CodFunc, Funcionario => Funcionario.CodFunc,
                                                   (Tarefa, Funcionario) => new { Tarefa, Funcionario }).Where(o => o.Funcionario.CodGestorFunc == codFunc).Select(o => o.Tarefa).ToList();

                    if (listaFunc.Count > 0)
                    {
                        IList<TarefaDTO> listaTarefas2 = new List<TarefaDTO>();
                        listaTarefas2 = tarefaBLL.RetornarTodasTarefas(tarefaDTO, new ConfiguracaoDTO { TipoBanco = 1, TipoConexao = 2 });

                        List<FuncionarioDTO> listaFunc2 = new List<FuncionarioDTO>();
                        // This loads every employee of the company, so a task can be matched to
                        // its owner's manager even when that owner is not a direct report.
                        listaFunc2 = funcionarioBLL.RetornarTodosFuncionarios(new FuncionarioDTO { CodEmpr = codEmpr }, configuracaoDTO);
                        // A task is kept when its owner's manager is one of the viewer's direct
                        // reports, the second level of the hierarchy.
                        listaTarefas2 = listaTarefas2.Join(listaFunc2, Tarefa => Tarefa.CodFunc, Funcionario => Funcionario.CodFunc,
                                                 (Tarefa, Funcionario) => new { Tarefa, Funcionario }).Where(o => listaFunc.Any(Gestor => Gestor.CodFunc == o.Funcionario.CodGestorFunc)).Select(o => o.Tarefa).ToList();

                        listaTarefas = listaTarefas.Concat(listaTarefas2).ToList();

                        // The viewer's own tasks are appended last, and only when the viewer has
                        // at least one direct report.
                        listaTarefas = listaTarefas.Concat(tarefaBLL.RetornarTodasTarefas(new TarefaDTO { CodFunc = codFunc, CodEmpr = codEmpr }, new ConfiguracaoDTO { TipoBanco = 1, TipoConexao = 2 })).ToList();
                    }
                }
            }

            StringBuilder sb = new StringBuilder();

            sb.Append("<script> ");
            // Everything that follows is wrapped in a jQuery document-ready handler, so it runs
            // only after the calendar and sidebar elements exist.
            sb.Append("$(function () { ");

            #region Funcoes para tarefas

                // Makes each given sidebar element draggable. It also stores a title object, taken
                // from the element's trimmed text, under the 'eventObject' data key; the drop
                // handler later copies that object. With revert on and a duration of 0, a dragged
                // item snaps straight back to the sidebar.
                sb.Append("function ini_events(ele) { ");
                    sb.Append("ele.each(function () { ");
                        sb.Append("var eventObject = { ");
                            sb.Append("title: $.trim($(this).text()) ");
                        sb.Append("}; ");
                        sb.Append("$(this).data('eventObject', eventObject); ");
                        sb.Append("$(this).draggable({ ");
                        sb.Append("zIndex: 1070, ");
                        sb.Append("revert: true, ");
                        sb.Append("revertDuration: 0  ");
                        sb.Append("}); ");
                    sb.Append("}); ");
                sb.Append("} ");
                sb.Append("ini_events($('#external-events div.external-event')); ");
                sb.Append("var date = new Date(); ");
                sb.Append("var d = date.getDate(); ");
                sb.Append("var m = date.getMonth(); ");
                sb.Append("var y = date.getFullYear(); ");
            #endregion

            #region Configuracao dados calendario
                // Configures FullCalendar with Portuguese month, day and button labels, and a
                // header that switches between month, week and day views.
                sb.Append("$(\"#calendario\").fullCalendar({ ");
                    sb.Append("monthNames: ['Janeiro', 'Fevereiro', 'Março', 'Abril', 'Maio', 'Junho', 'Julho', 'Agosto', 'Setembro', 'Outubro', 'Novembro', 'Dezembro'], ");
                    sb.Append("monthNamesShort: ['Jan', 'Fev', 'Mar', 'Abr', 'Mai', 'Jun', 'Jul', 'Ago', 'Set', 'Out', 'Nov', 'Dez'], ");
                    sb.Append("dayNames: ['Domingo', 'Segunda', 'Terça', 'Quarta', 'Quinta', 'Sexta', 'Sábado'], ");
                    sb.Append("dayNamesShort: ['Dom', 'Seg', 'Ter', 'Qua', 'Qui', 'Sex', 'Sab'], ");
                    sb.Append("header: { ");
                        sb.Append("left: 'prev,next today', ");
                        sb.Append("center: 'title', ");
                        sb.Append("right: 'month,agendaWeek,agendaDay' ");
                    sb.Append("}, ");
                    sb.Append("buttonText: { ");
                        sb.Append("today: 'hoje', ");
                        sb.Append("month: 'mês', ");
                        sb.Append("week: 'semana', ");
                        sb.Append("day: 'dia', ");
                    sb.Append("}, ");
            #endregion
            #region Configuracao dados tarefa
                    // The loop writes each task as an object literal followed by a comma,
                    // including the last one.
                    sb.Append("events: [ ");

                        for (int i = 0; i < listaTarefas.Count; i++)
                        {
                            sb.Append("{ ");
                            // The client short name sits inside single quotes in JavaScript, so it
                            // is escaped to keep quotes or backslashes from ending the string
                            // early.
                            sb.Append("title: '" + HttpUtility.JavaScriptStringEncode(listaTarefas[i].NReduzCli) + "', ");
                            // JavaScript Date months start at 0, so a task in month 1 is written
                            // as month 0; the other parts are passed as they are.
                            sb.Append("start: new Date(" + listaTarefas[i].DtHrCadTarefa.Year + ", " + (listaTarefas[i].DtHrCadTarefa.Month - 1) + ", " + listaTarefas[i].DtHrCadTarefa.Day + ", " + listaTarefas[i].DtHrCadTarefa.Hour + ", " + listaTarefas[i].DtHrCadTarefa.Minute + "), ");
                            // Every event is shown as lasting two hours from its registration
                            // time. An hour of 23 becomes 25, which the JavaScript Date
                            // constructor rolls over to 01:00 the next day.
                            sb.Append("end: new Date(" + listaTarefas[i].DtHrCadTarefa.Year + ", " + (listaTarefas[i].DtHrCadTarefa.Month - 1) + ", " + listaTarefas[i].DtHrCadTarefa.Day + ", " + (listaTarefas[i].DtHrCadTarefa.Hour + 2) + ", " + listaTarefas[i].DtHrCadTarefa.Minute + "), ");
                            // Each event links to the task's edit page by its task code.
                            sb.Append("url: 'Tarefa_Action.aspx?id=" + listaTarefas[i].CodTarefa + "', ");
                            sb.Append("allDay: false, ");
                            // A flag of 0 paints the event in one colour; any other value paints
                            // it in the other.
                            if (listaTarefas[i].FlagFinalizadaTarefa == 0)
                            {
                                sb.Append("backgroundColor: \"#FA236B\", ");
                                sb.Append("borderColor: \"#FA236B\" ");
                            }
                            else
                            {
                                sb.Append("backgroundColor: \"#00C0EF\", ");
                                sb.Append("borderColor: \"#00C0EF\" ");
                            }
                            sb.Append("}, ");
                        }

                    sb.Append("], ");

                    // Opens the event's link in a new window. Returning false stops the calendar
                    // from also following the link in the current page.
                    sb.Append("eventClick: function(event) { ");
                    sb.Append("if (event.url) { ");
                    sb.Append("window.open(event.url); ");
                    sb.Append("return false; ");
                    sb.Append("} ");
                    sb.Append("}, ");

                    sb.Append("editable: true, ");
                    sb.Append("droppable: true, ");
                    // When a sidebar item is dropped on the calendar, its stored object is copied
                    // so each drop renders an independent event. The copy takes the drop date and
                    // the item's colours.
                    sb.Append("drop: ");
                        sb.Append("function (date, allDay) { ");
                            sb.Append("var originalEventObject = $(this).data('eventObject'); ");
                            sb.Append("var copiedEventObject = $.extend({}, originalEventObject); ");
                            sb.Append("copiedEventObject.start = date; ");
                            sb.Append("copiedEventObject.allDay = allDay; ");
                            sb.Append("copiedEventObject.backgroundColor = $(this).css(\"background-color\"); ");
                            sb.Append("copiedEventObject.borderColor = $(this).css(\"border-color\"); ");
                            // The true argument keeps the rendered event when the calendar changes
                            // view.
                            sb.Append("$('#calendario').fullCalendar('renderEvent', copiedEventObject, true); ");
                            // The sidebar item is removed only when the "drop-remove" checkbox is
                            // ticked; otherwise it can be dropped again.
                            sb.Append("if ($('#drop-remove').is(':checked')) { ");
                            sb.Append("$(this).remove(); ");
                            sb.Append("} ");
                        sb.Append("} ");
                    sb.Append("}); ");
            #endregion
            
            // The selected colour starts as this blue and changes when a colour link is clicked;
            // it is applied to the add button and to new sidebar items.
            sb.Append("var currColor = \"#3C8DBC\"; ");
                    sb.Append("var colorChooser = $(\"#color-chooser-btn\"); ");
                    sb.Append("$(\"#color-chooser > li > a\").click(function (e) { ");
                        sb.Append("e.preventDefault(); ");
                        sb.Append("currColor = $(this).css(\"color\"); ");
                        sb.Append("$('#add-new-event').css({ \"background-color\": currColor, \"border-color\": currColor }); ");
                    sb.Append("}); ");
                    // Adds a new draggable sidebar item from the text box, ignoring empty input.
                    // ini_events must run on it or it could not be dropped on the calendar.
                    sb.Append("$(\"#add-new-event\").click(function (e) { ");
                        sb.Append("e.preventDefault(); ");
                        sb.Append("var val = $(\"#new-event\").val(); ");
                        sb.Append("if (val.length == 0) { ");
                            sb.Append("return; ");
                        sb.Append("} ");
                        sb.Append("var event = $(\"<div />\"); ");
                        sb.Append("event.css({ \"background-color\": currColor, \"border-color\": currColor, \"color\": \"#fff\" }).addClass(\"external-event\"); ");
                        sb.Append("event.html(val); ");
                        sb.Append("$('#external-events').prepend(event); ");
                        sb.Append("ini_events(event); ");
                        sb.Append("$(\"#new-event\").val(\"\"); ");
                    sb.Append("}); ");
                sb.Append("}); ");

            sb.Append("<" + "/" + "script>");

            // The whole script becomes the literal's text and is sent with the page.
            literal.Text = sb.ToString();
        }
    }
}
