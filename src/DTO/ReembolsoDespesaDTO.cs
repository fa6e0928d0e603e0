/*
 * Holds one expense line of a reimbursement, with its value, distance, authorization, and nested
 * employee and expense type.
 */
using System;

namespace Torrinia.DTO
{
    public class ReembolsoDespesaDTO
    {
        public int CodReembolsoDespesa { get; set; }
        public int CodReembolso { get; set; }
        public int CodEmpr { get; set; }
        public int CodDespesa { get; set; }
        public double ValorDespesa { get; set; }
        public double QtdKm { get; set; }
        public DateTime DtHrCadReembolsoDespesa { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// FlagAutorizado and Pago are int here, while ReembolsoDTO.Pago is bool, so moving the
        /// value between them needs a conversion.
        /// </summary>
        public int FlagAutorizado { get; set; }
        public int Pago { get; set; }
        public string LogAcoes { get; set; }
        public FuncionarioDTO Funcionario { get; set; }
        public TipoDespesaDTO TipoDespesa { get; set; }
    }
}
