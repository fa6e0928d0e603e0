using System;

namespace Torrinia.DTO
{
    public class HistoricoTrajetoDTO
    {
        public int CodEmpr { get; set; }
        public int CodUsu { get; set; }
        public int CodFunc { get; set; }
        public DateTime DtHrHistorico { get; set; }
    }
}
