/*
 * Holds the context passed into each public BLL method. It carries the logged-in user and company
 * set by login, the fallback ids used when a DTO id is 0, a slot for an error message, and
 * assorted flags.
 */
using System.Collections.Generic;

namespace Torrinia.DTO
{
    public class ConfiguracaoDTO
    {
        public int TipoBanco { get; set; }
        public int TipoConexao { get; set; }
        /// <summary>
        /// TarefaMotivoBLL writes exception messages here, and nothing in that class clears it.
        /// </summary>
        public string Erro { get; set; }
        public int CodUsu { get; set; }
        public int CodEmpr { get; set; }
        public int CodFunc { get; set; }
        public int CodPerfil { get; set; }
        public int CodCargo { get; set; }
        public int CodCli { get; set; }
        public int CodTipoDespesa { get; set; }
        public int CodTipoCliente { get; set; }
        public int CodTarefa { get; set; }
        public int CodTarefaMotivo { get; set; }
        public int CodReembolsoDespesa { get; set; }
        public bool HasCargo { get; set; }
        public bool HasCodEmpr { get; set; }
        public bool HasCodFunc { get; set; }
        public bool HasCodUsu { get; set; }
        public bool HasManyFunc { get; set; }
        public bool HasPopulatePerfil { get; set; }
        /// <summary>
        /// TarefaBLL treats null as an empty list, and any() over an empty array matches no task.
        /// </summary>
        public List<int> ListCodFunc { get; set; }
        public RelatorioDTO Relatorio { get; set; }
    }
}
