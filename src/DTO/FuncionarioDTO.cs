/*
 * Holds an employee, with its user account and job position as nested DTOs; the funcionario table
 * links to usuario by codusu.
 */
using System;

namespace Torrinia.DTO
{
    public class FuncionarioDTO
    {
        public int CodFunc { get; set; }
        public int CodEmpr { get; set; }
        public int CodGestorFunc { get; set; }
        public string NomeFunc { get; set; }
        public string CpfFunc { get; set; }
        public string Tel1Func { get; set; }
        public int FlagAtivoFunc { get; set; }
        public DateTime DtHrCadFunc { get; set; }
        public UsuarioDTO Usuario { get; set; }
        public CargoDTO Cargo { get; set; }
    }
}
