/*
 * Maintains clients in the cliente table, each optionally tied to a responsible employee. Reads
 * take their filters from config, and writes build their parameters through one shared Parametros
 * so insert and update map the same DTO fields. A zero code falls back to config.CodEmpr or
 * config.CodCli.
 */
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class ClienteBLL
    {
        // the company and the client come from config.CodEmpr and config.CodCli (0 = all)
        public List<ClienteDTO> RetornarTodosClientes(ConfiguracaoDTO config)
        {
            // The left join keeps clients with no responsible employee, whose Funcionario codes
            // come back as 0 through coalesce; the "Funcionario.X" aliases fill the nested
            // Funcionario object from the same row.
            return ConexaoBanco.Consultar<ClienteDTO>(config,
                @"select c.codcli, c.codempr, c.razaocli, c.nreduzcli, c.cgccpfcli, c.iecli, c.tel1cli, c.email, c.cep, c.logrend, c.numend,
                         c.complend, c.bairroend, c.cidadeend, c.coduf, c.latitudeend, c.longitudeend, c.flagativocli, c.dthrcadcli,
                         coalesce(f.codfunc, 0) as ""Funcionario.CodFunc"", f.nomefunc as ""Funcionario.NomeFunc"",
                         coalesce(f.codempr, 0) as ""Funcionario.CodEmpr""
                    from cliente c
                    left join funcionario f on f.codfunc = c.codfunc
                   where (@codEmpr = 0 or c.codempr = @codEmpr)
                     and (@codCli = 0 or c.codcli = @codCli)
                   order by c.nreduzcli",
                new { codEmpr = config.CodEmpr, codCli = config.CodCli });
        }

        // the page never sets cliente.CodEmpr: the company is config.CodEmpr; a responsible employee 0 is none
        public void InserirCliente(ClienteDTO cliente, ConfiguracaoDTO config)
        {
            // Written back before the insert so the parameters carry the company actually stored
            // and the caller's object matches the row.
            cliente.CodEmpr = cliente.CodEmpr != 0 ? cliente.CodEmpr : config.CodEmpr;
            // The returning clause gives the new codcli, kept in cliente.CodCli for the caller.
            cliente.CodCli = (int)ConexaoBanco.Escalar(config,
                @"insert into cliente (codempr, codfunc, razaocli, nreduzcli, cgccpfcli, iecli, tel1cli, email, cep, logrend, numend,
                                       complend, bairroend, cidadeend, coduf, latitudeend, longitudeend, flagativocli, dthrcadcli)
                  values (@codEmpr, nullif(@codFunc, 0), @razaoCli, @nReduzCli, @cgcCpfCli, @ieCli, @tel1Cli, @email, @cep, @logrEnd, @numEnd,
                          @complEnd, @bairroEnd, @cidadeEnd, @codUf, @latitudeEnd, @longitudeEnd, @flagAtivoCli, coalesce(@dtHrCadCli, now()))
                  returning codcli",
                Parametros(cliente));
        }

        // keeps the company and the registration date
        public void AlterarCliente(ClienteDTO cliente, ConfiguracaoDTO config)
        {
            // With no code on the DTO the update targets config.CodCli; Parametros is built after
            // this, so it carries that code.
            if (cliente.CodCli == 0)
                cliente.CodCli = config.CodCli;
            ConexaoBanco.Executar(config,
                @"update cliente set codfunc = nullif(@codFunc, 0), razaocli = @razaoCli, nreduzcli = @nReduzCli, cgccpfcli = @cgcCpfCli,
                         iecli = @ieCli, tel1cli = @tel1Cli, email = @email, cep = @cep, logrend = @logrEnd, numend = @numEnd,
                         complend = @complEnd, bairroend = @bairroEnd, cidadeend = @cidadeEnd, coduf = @codUf,
                         latitudeend = @latitudeEnd, longitudeend = @longitudeEnd, flagativocli = @flagAtivoCli
                   where codcli = @codCli",
                Parametros(cliente));
        }

        public void DeletarCliente(ClienteDTO cliente, ConfiguracaoDTO config)
        {
            // Same fallback as AlterarCliente: a zero cliente.CodCli deletes config.CodCli
            // instead.
            ConexaoBanco.Executar(config, "delete from cliente where codcli = @codCli",
                new { codCli = cliente.CodCli != 0 ? cliente.CodCli : config.CodCli });
        }

        /// <summary>
        /// Shared by insert and update, and the update ignores codEmpr and dtHrCadCli. A missing
        /// Funcionario gives codFunc 0, which nullif turns into a NULL codfunc.
        /// </summary>
        private static object Parametros(ClienteDTO c)
        {
            return new
            {
                codCli = c.CodCli, codEmpr = c.CodEmpr, codFunc = c.Funcionario == null ? 0 : c.Funcionario.CodFunc,
                razaoCli = c.RazaoCli, nReduzCli = c.NReduzCli, cgcCpfCli = c.CgcCpfCli, ieCli = c.IeCli, tel1Cli = c.Tel1Cli,
                email = c.Email, cep = c.Cep, logrEnd = c.LogrEnd, numEnd = c.NumEnd, complEnd = c.ComplEnd, bairroEnd = c.BairroEnd,
                cidadeEnd = c.CidadeEnd, codUf = c.CodUf, latitudeEnd = c.LatitudeEnd, longitudeEnd = c.LongitudeEnd,
                flagAtivoCli = c.FlagAtivoCli, dtHrCadCli = c.DtHrCadCli
            };
        }
    }
}
