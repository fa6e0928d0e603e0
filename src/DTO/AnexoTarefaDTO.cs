/*
 * Carries a named document with its URL and its raw bytes, keyed by CodTarefa and CodReembolso.
 */
namespace DTO
{
    public class AnexoTarefaDTO
    {
        public int CodTarefa { get; set; }
        public int CodReembolso { get; set; }
        public string NomeDocumento { get; set; }
        public string UrlDoc { get; set; }
        public byte[] DocBin { get; set; }
    }
}
