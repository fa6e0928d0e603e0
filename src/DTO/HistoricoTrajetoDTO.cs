/*
 * Holds one recorded position of a user and employee at a given time, with the coordinates kept as
 * text.
 */
using System;

namespace Torrinia.DTO
{
    public class HistoricoTrajetoDTO
    {
        public int CodEmpr { get; set; }
        public int CodUsu { get; set; }
        public int CodFunc { get; set; }
        public DateTime DtHrHistorico { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
