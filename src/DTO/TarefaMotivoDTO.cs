/*
 * Holds one task reason of a company: its code, description and int active flag.
 */
namespace Torrinia.DTO
{
    public class TarefaMotivoDTO
    {
        public int CodTarefaMotivo { get; set; }
        public int CodEmp { get; set; }
        public string Descricao { get; set; }
        public int Ativo { get; set; }
    }
}
