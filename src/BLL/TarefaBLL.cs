using System;
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class TarefaBLL
    {
        // filters: CodEmpr, CodTarefa, CodFunc (0 = all) and the day of DtHrCadTarefa (MinValue = any day)
        public List<TarefaDTO> RetornarTodasTarefas(TarefaDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<TarefaDTO>(config,
                @"select t.codtarefa, t.codempr, t.codfunc, t.codcli, c.nreduzcli, t.descricaotarefa, t.observacoes, t.dthrcadtarefa,
                         t.dthrcheckin, t.dthrcheckout, t.flagfinalizadatarefa
                    from tarefa t
                    join cliente c on c.codcli = t.codcli
                   where (@codEmpr = 0 or t.codempr = @codEmpr)
                     and (@codTarefa = 0 or t.codtarefa = @codTarefa)
                     and (@codFunc = 0 or t.codfunc = @codFunc)
                     and (cast(@dia as date) is null or cast(t.dthrcadtarefa as date) = cast(@dia as date))
                   order by t.dthrcadtarefa",
                new { codEmpr = filtro.CodEmpr, codTarefa = filtro.CodTarefa, codFunc = filtro.CodFunc, dia = filtro.DtHrCadTarefa.Date });
        }
    }
}
