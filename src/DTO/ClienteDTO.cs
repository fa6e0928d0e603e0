/*
 * Holds one customer of a company, with address, contact details, coordinates and the employee
 * linked to it.
 */
using System;

namespace Torrinia.DTO
{
    public class ClienteDTO
    {
        public int CodCli { get; set; }
        public int CodEmpr { get; set; }
        public string RazaoCli { get; set; }
        public string NReduzCli { get; set; }
        public string CgcCpfCli { get; set; }
        public string IeCli { get; set; }
        public string Tel1Cli { get; set; }
        public string Email { get; set; }
        public string Cep { get; set; }
        public string LogrEnd { get; set; }
        public string NumEnd { get; set; }
        public string ComplEnd { get; set; }
        public string BairroEnd { get; set; }
        public string CidadeEnd { get; set; }
        public string CodUf { get; set; }
        /// <summary>
        /// Coordinates are kept as text, so any numeric use must parse them first.
        /// </summary>
        public string LatitudeEnd { get; set; }
        public string LongitudeEnd { get; set; }
        public int FlagAtivoCli { get; set; }
        public DateTime DtHrCadCli { get; set; }
        /// <summary>
        /// This is a reference property, so it stays null until the code filling the DTO sets it.
        /// </summary>
        public FuncionarioDTO Funcionario { get; set; }
    }
}
