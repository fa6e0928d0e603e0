/*
 * Builds one message from the company's EmailDTO and sends it over SMTP, turning any exception
 * into its text instead of letting it escape to the caller.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;
using Torrinia.DTO;

namespace Torrinia.BLL
{
    public class EmailBLL
    {
        // Sends empresa.Email through the company's SMTP server: to the comma-separated Destinatarios, with the
        // comma-separated Cc and each file of Anexos. Returns "" when sent, else the error's text.
        public string EnviarEmail(EmpresaDTO empresa)
        {
            try
            {
                EmailDTO email = empresa.Email;
                // The sender is chosen in order: the login when it contains @, then the company's
                // EmailEmpr, then nao-responda at the SMTP host. A login with @ therefore wins
                // even when EmailEmpr is set.
                string remetente = !String.IsNullOrWhiteSpace(email.UsuarioAutenticacao) && email.UsuarioAutenticacao.Contains("@") ? email.UsuarioAutenticacao
                                 : !String.IsNullOrWhiteSpace(empresa.EmailEmpr) ? empresa.EmailEmpr
                                 : "nao-responda@" + email.ServidorSmtp;

                // Both are disposed on leaving the block, and disposing the message also releases
                // the attachment files opened below.
                using (MailMessage mensagem = new MailMessage())
                using (SmtpClient smtp = new SmtpClient(email.ServidorSmtp))
                {
                    mensagem.From = new MailAddress(remetente.Trim(), empresa.NReduzEmpr);
                    Enderecos(mensagem.To, email.Destinatarios);
                    Enderecos(mensagem.CC, email.Cc);
                    mensagem.Subject = email.Assunto;
                    // UTF-8 without a byte-order mark, for the subject and the body alike.
                    mensagem.SubjectEncoding = mensagem.BodyEncoding = new UTF8Encoding(false);
                    mensagem.IsBodyHtml = email.EmailHtml;
                    mensagem.Body = String.Empty;
                    if (email.Anexos != null)
                        foreach (string anexo in email.Anexos)
                            mensagem.Attachments.Add(new Attachment(anexo));

                    // A port of zero or less leaves SmtpClient's default port.
                    if (email.Porta > 0)
                        smtp.Port = email.Porta;
                    smtp.EnableSsl = email.HabilitaSsl;
                    // Credentials are set only when a login exists; otherwise none are set on the
                    // client.
                    if (!String.IsNullOrWhiteSpace(email.UsuarioAutenticacao))
                        smtp.Credentials = new NetworkCredential(email.UsuarioAutenticacao, email.SenhaAutenticacao);
                    smtp.Send(mensagem);
                }
                return "";
            }
            catch (Exception ex)
            {
                string erro = ex.Message;
                // Appends each nested message, space-separated, so the caller gets the whole chain
                // in one string.
                for (Exception interna = ex.InnerException; interna != null; interna = interna.InnerException)
                    erro += " " + interna.Message;
                return erro;
            }
        }

        private static void Enderecos(MailAddressCollection lista, string enderecos)
        {
            // Splits on commas or semicolons and skips blank pieces; a malformed address makes
            // MailAddress throw, and that message comes back from EnviarEmail's catch. With no
            // recipients at all, SmtpClient.Send throws, and that text is returned the same way.
            foreach (string endereco in (enderecos ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (endereco.Trim() != "")
                    lista.Add(new MailAddress(endereco.Trim()));
        }
    }
}
