/*
 * Holds one reimbursement tied to a company, employee, client and task, with a distance, an int
 * status and a bool paid flag.
 */
using System;

namespace Torrinia.DTO
{
    public class ReembolsoDTO
    {
        public int CodEmpr { get; set; }
        public int CodFunc { get; set; }
        public int CodCliente { get; set; }
        public int CodTarefa { get; set; }
        public DateTime DtHrCadReembolso { get; set; }
        public double Kilometragem { get; set; }
        public int Situacao { get; set; }
        public bool Pago { get; set; }
    }
}
