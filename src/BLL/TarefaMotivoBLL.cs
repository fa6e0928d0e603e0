/*
 * Lists, inserts and updates task reasons, taking the company and reason ids from the DTO and
 * falling back to the matching ConfiguracaoDTO ids when the DTO holds 0. The two writes catch any
 * exception and leave its message in config.Erro instead of throwing.
 */
using System;
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class TarefaMotivoBLL
    {
        // the company is filtro.CodEmp, else config.CodEmpr; filtro.CodTarefaMotivo (else config's) loads one reason
        public List<TarefaMotivoDTO> RetornarTodosTarefaMotivo(TarefaMotivoDTO filtro, ConfiguracaoDTO config)
        {
            // When both resolved ids are 0 the two where clauses drop out and every company's
            // reasons are listed; for example, CodEmp 0 with config.CodEmpr 5 lists company 5
            // only.
            return ConexaoBanco.Consultar<TarefaMotivoDTO>(config,
                @"select codtarefamotivo, codemp, descricao, ativo
                    from tarefamotivo
                   where (@codEmp = 0 or codemp = @codEmp)
                     and (@codTarefaMotivo = 0 or codtarefamotivo = @codTarefaMotivo)
                   order by descricao",
                new
                {
                    codEmp = filtro.CodEmp != 0 ? filtro.CodEmp : config.CodEmpr,
                    codTarefaMotivo = filtro.CodTarefaMotivo != 0 ? filtro.CodTarefaMotivo : config.CodTarefaMotivo
                });
        }

        // the page has no try/catch: a failure is reported in config.Erro
        public void InserirTarefaMotivo(TarefaMotivoDTO tarefaMotivo, ConfiguracaoDTO config)
        {
            try
            {
                tarefaMotivo.CodTarefaMotivo = (int)ConexaoBanco.Escalar(config,
                    "insert into tarefamotivo (codemp, descricao, ativo) values (@codEmp, @descricao, @ativo) returning codtarefamotivo",
                    new { codEmp = tarefaMotivo.CodEmp != 0 ? tarefaMotivo.CodEmp : config.CodEmpr, descricao = tarefaMotivo.Descricao, ativo = tarefaMotivo.Ativo });
            }
            catch (Exception ex)
            {
                // The assignment to CodTarefaMotivo never ran, so it keeps its earlier value;
                // nothing in this class clears config.Erro, so an older message stays after a
                // later success.
                config.Erro = ex.Message;
            }
        }

        public void AtualizarTarefaMotivo(TarefaMotivoDTO tarefaMotivo, ConfiguracaoDTO config)
        {
            try
            {
                // The row is matched by id alone, and codemp is left unchanged.
                ConexaoBanco.Executar(config,
                    "update tarefamotivo set descricao = @descricao, ativo = @ativo where codtarefamotivo = @codTarefaMotivo",
                    new
                    {
                        codTarefaMotivo = tarefaMotivo.CodTarefaMotivo != 0 ? tarefaMotivo.CodTarefaMotivo : config.CodTarefaMotivo,
                        descricao = tarefaMotivo.Descricao, ativo = tarefaMotivo.Ativo
                    });
            }
            catch (Exception ex)
            {
                config.Erro = ex.Message;
            }
        }
    }
}
