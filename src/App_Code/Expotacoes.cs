/*
 * Renders a GridView or Panel to HTML and, when the document type is Excel, sends that HTML to the
 * browser as a downloadable .xls attachment. ExportarParaExcel takes everything from the
 * ExportacaoDTO (the page whose Response is written, the control, file name, charset and type) and
 * stores the decoded HTML back in Conteudo.
 */
using System.Web;
using System.Text;
using System.Web.UI;
using Torrinia.DTO;
using System.Net;
using System.Web.UI.WebControls;
using System.IO;

namespace Torrinia.App_Code
{
    public class Expotacoes
    {
        public void ExportarParaExcel(ExportacaoDTO exportacaoDTO)
        {
            try
            {
                Page pagina = (Page)exportacaoDTO.Pagina;
                StringBuilder stringBuilder = new StringBuilder();
                StringWriter stringWriter = new StringWriter(stringBuilder);
                HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter);

                // The is test also accepts GridView subclasses, but the Panel branch matches only
                // the exact Panel type. Any other control leaves Conteudo as an empty string. A
                // null Componente throws NullReferenceException at GetType, and the catch below
                // does not handle it.
                if (exportacaoDTO.Componente is GridView)
                {
                    GridView gridView = (GridView)exportacaoDTO.Componente;
                    gridView.RenderControl(htmlTextWriter);
                }
                else if (exportacaoDTO.Componente.GetType() == typeof(Panel))
                {
                    Panel panel = (Panel)exportacaoDTO.Componente;
                    panel.RenderControl(htmlTextWriter);
                }
                exportacaoDTO.Conteudo = WebUtility.HtmlDecode(stringBuilder.ToString());
                if (exportacaoDTO.TipoDocumento == TypeDocumentEnum.Excel)
                {
                    pagina.Response.AddHeader("content-disposition", "attachment;filename=" + exportacaoDTO.NomeDocumento + ".xls");
                    pagina.Response.Charset = exportacaoDTO.CharSet;
                    pagina.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    pagina.Response.ContentType = "application/ms-excel";
                    pagina.Response.ContentEncoding = Encoding.Unicode;
                    // The Unicode preamble is written before the body so the file starts with a
                    // byte order mark that matches the UTF-16 ContentEncoding.
                    pagina.Response.BinaryWrite(Encoding.Unicode.GetPreamble());
                    pagina.Response.Write(exportacaoDTO.Conteudo);
                    // Flush sends the body, and SuppressContent blocks any later output.
                    // Response.End then ends the request by throwing ThreadAbortException, which
                    // the empty catch swallows; other exceptions propagate to the caller.
                    pagina.Response.Flush();
                    pagina.Response.SuppressContent = true;
                    pagina.Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }

        }
    }
}
