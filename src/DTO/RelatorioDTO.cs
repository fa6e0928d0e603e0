/*
 * Carries the filters of a report: the company, a start and end date, and an optional employee,
 * client and task to narrow it.
 */
using System;

namespace Torrinia.DTO
{
    public class RelatorioDTO
    {
        public int CodEmpr { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public FuncionarioDTO Funcionario { get; set; }
        public ClienteDTO Cliente { get; set; }
        public TarefaDTO Tarefa { get; set; }
    }
}
