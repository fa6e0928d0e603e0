/*
 * Holds one task: its company, employee and client codes, the client's short name, two texts,
 * three timestamps and an int finished flag. A date left unset stays DateTime.MinValue, which
 * ConexaoBanco writes as NULL.
 */
using System;

namespace Torrinia.DTO
{
    public class TarefaDTO
    {
        public int CodTarefa { get; set; }
        public int CodEmpr { get; set; }
        public int CodFunc { get; set; }
        public int CodCli { get; set; }
        public string NReduzCli { get; set; }
        public string DescricaoTarefa { get; set; }
        public string Observacoes { get; set; }
        public DateTime DtHrCadTarefa { get; set; }
        public DateTime DtHrCheckIn { get; set; }
        public DateTime DtHrCheckOut { get; set; }
        public int FlagFinalizadaTarefa { get; set; }
    }
}
