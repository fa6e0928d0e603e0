/*
 * Reads and writes rows of the anexotarefa table, where an attachment hangs on a task code, an
 * expense code or both; each call runs one SQL statement through ConexaoBanco with an anonymous
 * parameter object.
 */
using System.Collections.Generic;
using Torrinia.Utilitarios;

namespace BLL
{
    // attachments of a task (CodTarefa) or of an expense (CodReembolso)
    public class AnexoTarefaBLL
    {
        public List<DTO.AnexoTarefaDTO> Listar(DTO.AnexoTarefaDTO filtro, Torrinia.DTO.ConfiguracaoDTO config)
        {
            // A zero code drops its condition, but the third condition makes both at zero return
            // no rows rather than every attachment; for example CodTarefa 5 with CodReembolso 0
            // lists task 5's attachments in codanexo order.
            return ConexaoBanco.Consultar<DTO.AnexoTarefaDTO>(config,
                @"select codtarefa, codreembolso, nomedocumento, urldoc, docbin
                    from anexotarefa
                   where (@codTarefa = 0 or codtarefa = @codTarefa)
                     and (@codReembolso = 0 or codreembolso = @codReembolso)
                     and (@codTarefa <> 0 or @codReembolso <> 0)
                   order by codanexo",
                new { codTarefa = filtro.CodTarefa, codReembolso = filtro.CodReembolso });
        }

        public void Inserir(DTO.AnexoTarefaDTO anexo, Torrinia.DTO.ConfiguracaoDTO config)
        {
            ConexaoBanco.Executar(config,
                @"insert into anexotarefa (codtarefa, codreembolso, nomedocumento, urldoc, docbin)
                  values (@codTarefa, @codReembolso, @nomeDocumento, @urlDoc, @docBin)",
                new { codTarefa = anexo.CodTarefa, codReembolso = anexo.CodReembolso, nomeDocumento = anexo.NomeDocumento, urlDoc = anexo.UrlDoc, docBin = anexo.DocBin });
        }
    }
}
