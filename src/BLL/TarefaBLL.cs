using System;
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    // check-in, check-out and the finished flag are written by the field app: the site reads them only
    public class TarefaBLL
    {
        private const string Selecao =
            @"select t.codtarefa, t.codempr, t.codfunc, t.codcli, c.nreduzcli, t.descricaotarefa, t.observacoes, t.dthrcadtarefa,
                     t.dthrcheckin, t.dthrcheckout, t.flagfinalizadatarefa
                from tarefa t
                join cliente c on c.codcli = t.codcli ";

        // filters: CodEmpr, CodTarefa, CodFunc (0 = all) and the day of DtHrCadTarefa (MinValue = any day)
        public List<TarefaDTO> RetornarTodasTarefas(TarefaDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<TarefaDTO>(config, Selecao +
                @"where (@codEmpr = 0 or t.codempr = @codEmpr)
                    and (@codTarefa = 0 or t.codtarefa = @codTarefa)
                    and (@codFunc = 0 or t.codfunc = @codFunc)
                    and (cast(@dia as date) is null or cast(t.dthrcadtarefa as date) = cast(@dia as date))
                  order by t.dthrcadtarefa",
                new { codEmpr = filtro.CodEmpr, codTarefa = filtro.CodTarefa, codFunc = filtro.CodFunc, dia = filtro.DtHrCadTarefa.Date });
        }

        // the tasks of the company's employees listed in config.ListCodFunc (a manager and his subordinates)
        public List<TarefaDTO> RetornarTarefasFuncionarioPorGestor(int codEmpr, ConfiguracaoDTO config)
        {
            int[] funcionarios = config.ListCodFunc == null ? new int[0] : config.ListCodFunc.ToArray();
            return ConexaoBanco.Consultar<TarefaDTO>(config, Selecao +
                @"where (@codEmpr = 0 or t.codempr = @codEmpr)
                    and t.codfunc = any(@funcionarios)
                  order by t.dthrcadtarefa",
                new { codEmpr = codEmpr, funcionarios = funcionarios });
        }

        // writes the new id into tarefa.CodTarefa (the attachment that follows uses it)
        public void InserirTarefa(TarefaDTO tarefa, ConfiguracaoDTO config)
        {
            tarefa.CodTarefa = Convert.ToInt32(ConexaoBanco.Escalar(config,
                @"insert into tarefa (codempr, codfunc, codcli, descricaotarefa, observacoes, dthrcadtarefa)
                  values (@codEmpr, @codFunc, @codCli, @descricaoTarefa, @observacoes, @dtHrCadTarefa)
                  returning codtarefa",
                Parametros(tarefa)));
        }

        // only a task of the company tarefa.CodEmpr is changed
        public void AtualizarTarefa(TarefaDTO tarefa, ConfiguracaoDTO config)
        {
            ConexaoBanco.Executar(config,
                @"update tarefa set codcli = @codCli, codfunc = @codFunc, descricaotarefa = @descricaoTarefa,
                         observacoes = @observacoes, dthrcadtarefa = @dtHrCadTarefa
                   where codtarefa = @codTarefa and codempr = @codEmpr",
                Parametros(tarefa));
        }

        // the task of the company tarefa.CodEmpr; its attachments go with it
        public void DeletarTarefa(TarefaDTO tarefa, ConfiguracaoDTO config)
        {
            ConexaoBanco.Executar(config,
                @"with anexos as (delete from anexotarefa where codtarefa in (select codtarefa from tarefa where codtarefa = @codTarefa and codempr = @codEmpr))
                  delete from tarefa where codtarefa = @codTarefa and codempr = @codEmpr",
                new { codTarefa = tarefa.CodTarefa, codEmpr = tarefa.CodEmpr });
        }

        private static object Parametros(TarefaDTO t)
        {
            return new
            {
                codTarefa = t.CodTarefa, codEmpr = t.CodEmpr, codFunc = t.CodFunc, codCli = t.CodCli,
                descricaoTarefa = t.DescricaoTarefa ?? "", observacoes = t.Observacoes ?? "", dtHrCadTarefa = t.DtHrCadTarefa
            };
        }
    }
}
