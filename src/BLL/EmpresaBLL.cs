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
    }
}
