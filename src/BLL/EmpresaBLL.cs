/*
 * Maintains companies in the empresa table, including each company's SMTP settings, which are
 * stored in the same row and exposed as the nested Email object. Insert and update share
 * Parametros, so both write the same set of columns. The insert writes the generated code back to
 * the DTO.
 */
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class EmpresaBLL
    {
        // CodEmpr 0 = every company; FlagAtivoEmpr 1 = active ones only, 0 = no filter
        public List<EmpresaDTO> RetornarEmpresas(EmpresaDTO filtro, ConfiguracaoDTO config)
        {
            // The "Email.X" aliases fill empresa.Email from the SMTP columns. Coalesce turns a
            // missing head office into 0, matching the 0 that the writes turn back into NULL
            // through nullif. Rows are sorted by short name.
            return ConexaoBanco.Consultar<EmpresaDTO>(config,
                @"select codempr, coalesce(codemprmatriz, 0) as codemprmatriz, razaoempr, nreduzempr, cnpjempr, logrendempr, numendempr,
                         complendempr, bairroendempr, cidadeendempr, codufempr, cepempr, tel1empr, emailempr, precopadraokm, qtdusers,
                         flagativoempr, dthrcadempr, servidorsmtp as ""Email.ServidorSmtp"", porta as ""Email.Porta"",
                         habilitassl as ""Email.HabilitaSsl"", usuarioautenticacao as ""Email.UsuarioAutenticacao"",
                         senhaautenticacao as ""Email.SenhaAutenticacao""
                    from empresa
                   where (@codEmpr = 0 or codempr = @codEmpr)
                     and (@flagAtivo = 0 or flagativoempr = @flagAtivo)
                   order by nreduzempr",
                new { codEmpr = filtro.CodEmpr, flagAtivo = filtro.FlagAtivoEmpr });
        }

        // EmailEmpr is only shown, never written; CodEmprMatriz 0 = no head office
        public void InserirEmpresa(EmpresaDTO empresa, ConfiguracaoDTO config)
        {
            // emailempr is not among the inserted columns; a null DtHrCadEmpr becomes now(), and
            // the returned codempr lands in empresa.CodEmpr.
            empresa.CodEmpr = System.Convert.ToInt32(ConexaoBanco.Escalar(config,
                @"insert into empresa (codemprmatriz, razaoempr, nreduzempr, cnpjempr, logrendempr, numendempr, complendempr, bairroendempr,
                         cidadeendempr, codufempr, cepempr, tel1empr, precopadraokm, qtdusers, flagativoempr, dthrcadempr,
                         servidorsmtp, porta, habilitassl, usuarioautenticacao, senhaautenticacao)
                  values (nullif(@codEmprMatriz, 0), @razaoEmpr, @nReduzEmpr, @cnpjEmpr, @logrEndEmpr, @numEndEmpr, @complEndEmpr, @bairroEndEmpr,
                         @cidadeEndEmpr, @codUFEmpr, @cepEmpr, @tel1Empr, @precoPadraoKm, @qtdUsers, @flagAtivoEmpr, coalesce(@dtHrCadEmpr, now()),
                         @servidorSmtp, @porta, @habilitaSsl, @usuarioAutenticacao, @senhaAutenticacao)
                  returning codempr",
                Parametros(empresa)));
        }

        public void AlterarEmpresa(EmpresaDTO empresa, ConfiguracaoDTO config)
        {
            // Rewrites every column from Parametros except the key and dthrcadempr, so the SMTP
            // settings, password included, are replaced by whatever empresa.Email holds.
            ConexaoBanco.Executar(config,
                @"update empresa
                     set codemprmatriz = nullif(@codEmprMatriz, 0), razaoempr = @razaoEmpr, nreduzempr = @nReduzEmpr, cnpjempr = @cnpjEmpr,
                         logrendempr = @logrEndEmpr, numendempr = @numEndEmpr, complendempr = @complEndEmpr, bairroendempr = @bairroEndEmpr,
                         cidadeendempr = @cidadeEndEmpr, codufempr = @codUFEmpr, cepempr = @cepEmpr, tel1empr = @tel1Empr,
                         precopadraokm = @precoPadraoKm, qtdusers = @qtdUsers, flagativoempr = @flagAtivoEmpr,
                         servidorsmtp = @servidorSmtp, porta = @porta, habilitassl = @habilitaSsl,
                         usuarioautenticacao = @usuarioAutenticacao, senhaautenticacao = @senhaAutenticacao
                   where codempr = @codEmpr",
                Parametros(empresa));
        }

        // a company that other rows reference is not deleted: the foreign key's exception goes up to the page
        public void DeletarEmpresa(EmpresaDTO empresa, ConfiguracaoDTO config)
        {
            // No config fallback here: the code comes from the DTO alone.
            ConexaoBanco.Executar(config, "delete from empresa where codempr = @codEmpr", new { codEmpr = empresa.CodEmpr });
        }

        private static object Parametros(EmpresaDTO empresa)
        {
            // A null Email is replaced by a fresh EmailDTO so reading its fields cannot throw;
            // that object's default values are what get written to the SMTP columns.
            EmailDTO email = empresa.Email ?? new EmailDTO();
            // Null names become empty strings; the other text fields pass through as they are.
            return new
            {
                codEmpr = empresa.CodEmpr,
                codEmprMatriz = empresa.CodEmprMatriz,
                razaoEmpr = empresa.RazaoEmpr ?? "",
                nReduzEmpr = empresa.NReduzEmpr ?? "",
                cnpjEmpr = empresa.CnpjEmpr,
                logrEndEmpr = empresa.LogrEndEmpr,
                numEndEmpr = empresa.NumEndEmpr,
                complEndEmpr = empresa.ComplEndEmpr,
                bairroEndEmpr = empresa.BairroEndEmpr,
                cidadeEndEmpr = empresa.CidadeEndEmpr,
                codUFEmpr = empresa.CodUFEmpr,
                cepEmpr = empresa.CEPEmpr,
                tel1Empr = empresa.Tel1Empr,
                precoPadraoKm = empresa.PrecoPadraoKm,
                qtdUsers = empresa.QtdUsers,
                flagAtivoEmpr = empresa.FlagAtivoEmpr,
                dtHrCadEmpr = empresa.DtHrCadEmpr,
                servidorSmtp = email.ServidorSmtp,
                porta = email.Porta,
                habilitaSsl = email.HabilitaSsl,
                usuarioAutenticacao = email.UsuarioAutenticacao,
                senhaAutenticacao = email.SenhaAutenticacao
            };
        }
    }
}
