/*
 * Builds two HTML reports for one company, one of tasks and one of expenses. Each runs a query
 * filtered by config.Relatorio, then renders the rows through the shared Cabecalho, Linha and
 * Fechar helpers, which HTML-encode every cell. Dates and numbers are formatted in the Brazilian
 * Portuguese culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    // the reports read only config.Relatorio (CodFunc or CodCli 0 = all; a MinValue date = no limit) and return an HTML table
    public class RelatorioBLL
    {
        /// <summary>
        /// Fixes formatting regardless of the server's culture: dates as dd/MM/yyyy HH:mm, and n2
        /// numbers with a dot for thousands and a comma for decimals, so 1234.5 shows as 1.234,50.
        /// </summary>
        private static readonly CultureInfo Brasil = new CultureInfo("pt-BR");

        public string RetornarRelatorioTarefas(ConfiguracaoDTO config)
        {
            RelatorioDTO relatorio = config.Relatorio;
            // Unlike the maintenance listings, codEmpr has no zero wildcard. The finished flag
            // always filters by exact value, taken from a fresh TarefaDTO when Tarefa is absent.
            // The date range is half-open, with its end moved forward by DiaSeguinte.
            List<TarefaFuncionario> tarefas = ConexaoBanco.Consultar<TarefaFuncionario>(config,
                @"select t.codtarefa, t.codempr, t.codfunc, f.nomefunc, t.codcli, c.nreduzcli, t.descricaotarefa, t.observacoes, t.dthrcadtarefa,
                         t.dthrcheckin, t.dthrcheckout, t.flagfinalizadatarefa
                    from tarefa t
                    join cliente c on c.codcli = t.codcli
                    join funcionario f on f.codfunc = t.codfunc
                   where t.codempr = @codEmpr
                     and (@codFunc = 0 or t.codfunc = @codFunc)
                     and (@codCli = 0 or t.codcli = @codCli)
                     and t.flagfinalizadatarefa = @finalizada
                     and (cast(@inicio as timestamp) is null or t.dthrcadtarefa >= @inicio)
                     and (cast(@fim as timestamp) is null or t.dthrcadtarefa < @fim)
                   order by t.dthrcadtarefa, t.codtarefa",
                new
                {
                    codEmpr = relatorio.CodEmpr,
                    codFunc = (relatorio.Funcionario ?? new FuncionarioDTO()).CodFunc,
                    codCli = (relatorio.Cliente ?? new ClienteDTO()).CodCli,
                    finalizada = (relatorio.Tarefa ?? new TarefaDTO()).FlagFinalizadaTarefa,
                    inicio = relatorio.DataInicial,
                    fim = DiaSeguinte(relatorio.DataFinal)
                });

            // Nine headers, matching the nine values each Linha call passes and the 9 given to
            // Fechar for the empty-row colspan.
            StringBuilder html = Cabecalho("Tarefa", "Data", "Funcionário", "Cliente", "Descrição", "Observações", "Check-in", "Check-out", "Finalizada");
            foreach (TarefaFuncionario tarefa in tarefas)
                Linha(html, tarefa.CodTarefa.ToString(), Data(tarefa.DtHrCadTarefa), tarefa.NomeFunc, tarefa.NReduzCli, tarefa.DescricaoTarefa,
                    tarefa.Observacoes, Data(tarefa.DtHrCheckIn), Data(tarefa.DtHrCheckOut), tarefa.FlagFinalizadaTarefa == 1 ? "Sim" : "Não");
            return Fechar(html, tarefas.Count, 9);
        }

        public string RetornarRelatorioReembolso(ConfiguracaoDTO config)
        {
            RelatorioDTO relatorio = config.Relatorio;
            // Inner joins fill Funcionario and TipoDespesa on every row, which the rendering below
            // dereferences without checks.
            List<ReembolsoDespesaDTO> despesas = ConexaoBanco.Consultar<ReembolsoDespesaDTO>(config,
                @"select r.codreembolsodespesa, r.valordespesa, r.qtdkm, r.dthrcadreembolsodespesa, r.observacao, r.flagautorizado, r.pago,
                         f.codfunc as ""Funcionario.CodFunc"", f.nomefunc as ""Funcionario.NomeFunc"", t.nomedespesa as ""TipoDespesa.NomeDespesa""
                    from reembolsodespesa r
                    join funcionario f on f.codfunc = r.codfunc
                    join tipodespesa t on t.codtipodespesa = r.coddespesa
                   where r.codempr = @codEmpr
                     and (@codFunc = 0 or r.codfunc = @codFunc)
                     and (cast(@inicio as timestamp) is null or r.dthrcadreembolsodespesa >= @inicio)
                     and (cast(@fim as timestamp) is null or r.dthrcadreembolsodespesa < @fim)
                   order by r.dthrcadreembolsodespesa, f.nomefunc, r.codreembolsodespesa",
                new
                {
                    codEmpr = relatorio.CodEmpr,
                    codFunc = (relatorio.Funcionario ?? new FuncionarioDTO()).CodFunc,
                    inicio = relatorio.DataInicial,
                    fim = DiaSeguinte(relatorio.DataFinal)
                });

            // Eight headers, matching the eight cells per row and Fechar's 8.
            StringBuilder html = Cabecalho("Data", "Funcionário", "Despesa", "Km", "Valor", "Autorizada", "Paga", "Observação");
            foreach (ReembolsoDespesaDTO despesa in despesas)
                Linha(html, Data(despesa.DtHrCadReembolsoDespesa), despesa.Funcionario.NomeFunc, despesa.TipoDespesa.NomeDespesa,
                    despesa.QtdKm.ToString("n2", Brasil), despesa.ValorDespesa.ToString("n2", Brasil), despesa.FlagAutorizado == 1 ? "Sim" : "Não",
                    despesa.Pago == 1 ? "Sim" : "Não", despesa.Observacao);
            return Fechar(html, despesas.Count, 8);
        }

        private class TarefaFuncionario : TarefaDTO
        {
            /// <summary>
            /// An extra property so the query's f.nomefunc column has somewhere to land.
            /// </summary>
            public string NomeFunc { get; set; }
        }

        internal static DateTime DiaSeguinte(DateTime data)
        {
            // Turns an inclusive final date into an exclusive bound at the midnight after it. A
            // final date at 15:30 becomes the next day's 00:00, so rows at 23:59 of the final day
            // still pass the < comparison. MinValue passes through unchanged.
            return data == DateTime.MinValue ? DateTime.MinValue : data.Date.AddDays(1);
        }

        private static string Data(DateTime data)
        {
            // MinValue prints as an empty cell instead of a formatted date.
            return data == DateTime.MinValue ? "" : data.ToString("dd/MM/yyyy HH:mm", Brasil);
        }

        internal static StringBuilder Cabecalho(params string[] colunas)
        {
            // Opens the table and the header row; the caller appends the data rows and closes the
            // table with Fechar.
            StringBuilder html = new StringBuilder("<table border=\"1\"><tr>");
            foreach (string coluna in colunas)
                html.Append("<th>").Append(WebUtility.HtmlEncode(coluna)).Append("</th>");
            return html.Append("</tr>");
        }

        internal static void Linha(StringBuilder html, params string[] valores)
        {
            html.Append("<tr>");
            // Null cells become empty text, and encoding keeps names or notes containing < or &
            // from breaking the markup.
            foreach (string valor in valores)
                html.Append("<td>").Append(WebUtility.HtmlEncode(valor ?? "")).Append("</td>");
            html.Append("</tr>");
        }

        internal static string Fechar(StringBuilder html, int linhas, int colunas)
        {
            // An empty result still yields a complete table, with one row spanning all columns.
            if (linhas == 0)
                html.Append("<tr><td colspan=\"").Append(colunas).Append("\">Nenhum registro encontrado.</td></tr>");
            return html.Append("</table>").ToString();
        }
    }
}
