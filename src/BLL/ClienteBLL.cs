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
    }
}
