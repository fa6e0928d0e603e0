/*
 * Builds an HTML report table with one row per company, showing its contracted user quota beside a
 * count of its users. A single query gathers both numbers, and the rows pass through
 * RelatorioBLL's Cabecalho, Linha and Fechar, in that order, on one StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class RelatorioEmpresaBLL
    {
        // per company (CodEmpr 0 = all): its user quota beside its users, counting those created in the period (MinValue = no limit)
        public string RetornarQuantidadeUsuarioEmpresa(RelatorioDTO relatorio, ConfiguracaoDTO config)
        {
            // The count is a correlated subquery, so a company with no users still appears with 0.
            // A bound that reaches the database as null drops its side of the period. The end
            // bound is exclusive (<) and is compared against what DiaSeguinte returns for
            // DataFinal.
            List<EmpresaUsuarios> empresas = ConexaoBanco.Consultar<EmpresaUsuarios>(config,
                @"select e.codempr, e.nreduzempr, e.razaoempr, e.qtdusers,
                         (select count(*) from usuario u
                           where u.codempr = e.codempr
                             and (cast(@inicio as timestamp) is null or u.dtinclusaousu >= @inicio)
                             and (cast(@fim as timestamp) is null or u.dtinclusaousu < @fim)) as qtdcadastrados
                    from empresa e
                   where (@codEmpr = 0 or e.codempr = @codEmpr)
                   order by e.nreduzempr, e.codempr",
                new
                {
                    codEmpr = relatorio.CodEmpr,
                    inicio = relatorio.DataInicial,
                    fim = RelatorioBLL.DiaSeguinte(relatorio.DataFinal)
                });

            StringBuilder html = RelatorioBLL.Cabecalho("Empresa", "Razão social", "Usuários contratados", "Usuários cadastrados");
            foreach (EmpresaUsuarios empresa in empresas)
                RelatorioBLL.Linha(html, empresa.NReduzEmpr, empresa.RazaoEmpr, empresa.QtdUsers.ToString(), empresa.QtdCadastrados.ToString());
            // The 4 equals the number of headings given to Cabecalho.
            return RelatorioBLL.Fechar(html, empresas.Count, 4);
        }

        private class EmpresaUsuarios : EmpresaDTO
        {
            public long QtdCadastrados { get; set; }
        }
    }
}
