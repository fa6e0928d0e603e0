/*
 * Bundles the page, control, content and document settings for an export; Pagina and Componente
 * are typed object, so any value fits.
 */
namespace Torrinia.DTO
{
    public class ExportacaoDTO
    {
        public object Pagina { get; set; }
        public object Componente { get; set; }
        public string Conteudo { get; set; }
        public TypeDocumentEnum TipoDocumento { get; set; }
        public string NomeDocumento { get; set; }
        public string CharSet { get; set; }
    }
}
