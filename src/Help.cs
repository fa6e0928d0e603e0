/*
 * Shared helpers for web form pages. It shows a message in a panel, checks that an uploaded file
 * is an image whose extension matches its real format, fills a drop-down with zero-padded numbers,
 * and formats an 11-digit phone string. Every member is static and keeps no state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public class Help
    {

        /// <summary>
        /// The error CSS class is set only when erro is true. Otherwise the panel keeps whatever
        /// class it already has, so the same call serves notices and errors.
        /// </summary>
        public static void MostrarMensagem(ref Panel panel, ref Label label, string mensagem, bool erro)
        {
            label.Text = mensagem;

            if (erro)
                panel.CssClass = "alert alert-danger";
            panel.Visible = true;
        }

        // an attachment must be an image whose extension is one of its format's; the file's stream is left at its start
        public static void ConferirImagem(FileUpload arquivo)
        {
            try
            {
                // Image.FromStream throws on content that is not a readable image. The catch turns
                // that, and the mismatch thrown inside, into the same ArgumentException.
                using (System.Drawing.Image enviada = System.Drawing.Image.FromStream(arquivo.FileContent))
                {
                    if (!ExtensaoCorrespondeAoFormato(System.IO.Path.GetExtension(arquivo.FileName), enviada.RawFormat))
                        throw new ArgumentException("Formato de arquivo não permitido. Envie uma imagem.");
                }
            }
            catch (Exception)
            {
                throw new ArgumentException("Formato de arquivo não permitido. Envie uma imagem.");
            }
            // Decoding moved the stream forward; resetting it lets later code read the upload from
            // its start.
            arquivo.FileContent.Position = 0;
        }

        /// <summary>
        /// Matches the extension against each decoder whose format ID equals the image's. Its
        /// FilenameExtension holds patterns such as "*.JPG;*.JPEG". Example: ".jpg" equals "*.JPG"
        /// with the "*" trimmed, ignoring case, so it matches. An empty extension never matches.
        /// </summary>
        private static bool ExtensaoCorrespondeAoFormato(string extensao, System.Drawing.Imaging.ImageFormat formato)
        {
            if (string.IsNullOrEmpty(extensao))
                return false;

            foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
            {
                if (codec.FormatID == formato.Guid && codec.FilenameExtension != null)
                {
                    foreach (string padrao in codec.FilenameExtension.Split(';'))
                    {
                        if (padrao.Trim().TrimStart('*').Equals(extensao, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                }
            }

            return false;
        }

        #region Funcoes DropDownList

        /// <summary>
        /// Adds the values 0 to maxNumber, with both ends included, each padded to two digits.
        /// Example: 23 gives "00" to "23", 24 items.
        /// </summary>
        public static void PopularHorario(DropDownList ddl, int maxNumber)
        {
            for (int i = 0; i <= maxNumber; i++)
            {
                ddl.Items.Add(new ListItem
                {
                    Text = i.ToString().PadLeft(2, '0'),
                    Value = i.ToString().PadLeft(2, '0')
                });
            }
        }

        /// <summary>
        /// Only an 11-character value is formatted, as a 2-character area code, 5 characters, a
        /// dash and 4 characters. Example: "12345678901" becomes "(12) 34567-8901". Any other
        /// length is returned unchanged, and a null value throws.
        /// </summary>
        public static string FormatarTelefone (string valor)
        {
            if (valor.Length == 11)
            {
                return "(" + valor.Substring(0,2) + ") " + valor.Substring(2, 5) + "-" + valor.Substring(7, 4);
            }
            else
            {
                return valor;
            }
        }

        #endregion
    }
}
