/*
 * Holds a company's job position; CargoAtivo and PossuiSupervisor are held as int values, not
 * bool.
 */
using System;

namespace Torrinia.DTO
{
    public class CargoDTO
    {
        public int CodCargo { get; set; }
        public int CodEmpr { get; set; }
        public string NomeCargo { get; set; }
        public int CargoAtivo { get; set; }
        public int PossuiSupervisor { get; set; }
        public DateTime DtHrCadCargo { get; set; }
    }
}
