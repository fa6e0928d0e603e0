using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    // the route history is written by the field app: the site reads it only
    public class HistoricoTrajetoBLL
    {
        // each employee of the company (CodEmpr) at his last point of the day of DtHrHistorico
        public List<HistoricoTrajetoDTO> RetornarTrajetoPorFuncionarioEmpresa(HistoricoTrajetoDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<HistoricoTrajetoDTO>(config,
                @"select distinct on (h.codfunc) h.codempr, h.codusu, h.codfunc, h.dthrhistorico, h.latitude, h.longitude
                    from historicotrajeto h
                   where (@codEmpr = 0 or h.codempr = @codEmpr)
                     and cast(h.dthrhistorico as date) = cast(@dia as date)
                   order by h.codfunc, h.dthrhistorico desc",
                new { codEmpr = filtro.CodEmpr, dia = filtro.DtHrHistorico.Date });
        }

        // every point of one user (CodUsu) of the company (CodEmpr) on the day of DtHrHistorico, in order
        public List<HistoricoTrajetoDTO> RetornarHistorico(HistoricoTrajetoDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<HistoricoTrajetoDTO>(config,
                @"select h.codempr, h.codusu, h.codfunc, h.dthrhistorico, h.latitude, h.longitude
                    from historicotrajeto h
                   where (@codEmpr = 0 or h.codempr = @codEmpr)
                     and h.codusu = @codUsu
                     and cast(h.dthrhistorico as date) = cast(@dia as date)
                   order by h.dthrhistorico",
                new { codEmpr = filtro.CodEmpr, codUsu = filtro.CodUsu, dia = filtro.DtHrHistorico.Date });
        }
    }
}
