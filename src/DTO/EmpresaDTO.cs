/*
 * Holds a company's identity, address, contact details and active flag, with numeric settings and
 * a nested EmailDTO.
 */
using System;

namespace Torrinia.DTO
{
    public class EmpresaDTO
    {
        public int CodEmpr { get; set; }
        public int CodEmprMatriz { get; set; }
        public string RazaoEmpr { get; set; }
        public string NReduzEmpr { get; set; }
        public string CnpjEmpr { get; set; }
        public string LogrEndEmpr { get; set; }
        public string NumEndEmpr { get; set; }
        public string ComplEndEmpr { get; set; }
        public string BairroEndEmpr { get; set; }
        public string CidadeEndEmpr { get; set; }
        public string CodUFEmpr { get; set; }
        public string CEPEmpr { get; set; }
        public string Tel1Empr { get; set; }
        public string EmailEmpr { get; set; }
        public double PrecoPadraoKm { get; set; }
        /// <summary>
        /// RelatorioEmpresaBLL prints this as the contracted user count, beside the number of users
        /// actually registered.
        /// </summary>
        public int QtdUsers { get; set; }
        public int FlagAtivoEmpr { get; set; }
        public DateTime DtHrCadEmpr { get; set; }
        /// <summary>
        /// Like any reference property, it is null until set.
        /// </summary>
        public EmailDTO Email { get; set; }
    }
}
