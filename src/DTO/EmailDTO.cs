/*
 * Holds SMTP connection settings and the parts of an e-mail message; recipients and copies are
 * single strings, and attachments are a list of strings.
 */
using System.Collections.Generic;

namespace Torrinia.DTO
{
    public class EmailDTO
    {
        public string ServidorSmtp { get; set; }
        public int Porta { get; set; }
        public bool HabilitaSsl { get; set; }
        public string UsuarioAutenticacao { get; set; }
        public string SenhaAutenticacao { get; set; }
        public string Assunto { get; set; }
        public string Destinatarios { get; set; }
        public string Cc { get; set; }
        public bool EmailHtml { get; set; }
        public List<string> Anexos { get; set; }
    }
}
