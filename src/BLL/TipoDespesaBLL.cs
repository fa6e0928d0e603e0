/*
 * Reads and maintains expense types per company. The writes resolve ids from the DTO and fall back
 * to ConfiguracaoDTO when the DTO holds 0, while the listing uses only the filter's values.
 */
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class TipoDespesaBLL
    {
        public List<TipoDespesaDTO> RetornarTodosTiposDespesas(TipoDespesaDTO filtro, ConfiguracaoDTO config)
        {
            // There is no config fallback here: a filtro with CodEmpr 0 and CodTipoDespesa 0 lists
            // every company's expense types, ordered by nomedespesa.
            return ConexaoBanco.Consultar<TipoDespesaDTO>(config,
                @"select codtipodespesa, codempr, nomedespesa, flagativotipodespesa, dthrcadtipodespesa
                    from tipodespesa
                   where (@codEmpr = 0 or codempr = @codEmpr)
                     and (@codTipoDespesa = 0 or codtipodespesa = @codTipoDespesa)
                   order by nomedespesa",
                new { codEmpr = filtro.CodEmpr, codTipoDespesa = filtro.CodTipoDespesa });
        }

        public void InserirTipoDespesa(TipoDespesaDTO tipoDespesa, ConfiguracaoDTO config)
        {
            // The id from returning goes back into tipoDespesa.CodTipoDespesa, and a null date
            // parameter lets now() fill dthrcadtipodespesa.
            tipoDespesa.CodTipoDespesa = (int)ConexaoBanco.Escalar(config,
                @"insert into tipodespesa (codempr, nomedespesa, flagativotipodespesa, dthrcadtipodespesa)
                  values (@codEmpr, @nome, @flagAtivo, coalesce(@dtHrCad, now())) returning codtipodespesa",
                new
                {
                    codEmpr = tipoDespesa.CodEmpr != 0 ? tipoDespesa.CodEmpr : config.CodEmpr,
                    nome = tipoDespesa.NomeDespesa, flagAtivo = tipoDespesa.FlagAtivoTipoDespesa, dtHrCad = tipoDespesa.DtHrCadTipoDespesa
                });
        }

        public void AtualizarDespesa(TipoDespesaDTO tipoDespesa, ConfiguracaoDTO config)
        {
            // Only the name and active flag change, matched by id alone; codempr and the creation
            // date are kept.
            ConexaoBanco.Executar(config,
                @"update tipodespesa set nomedespesa = @nome, flagativotipodespesa = @flagAtivo where codtipodespesa = @codTipoDespesa",
                new
                {
                    codTipoDespesa = tipoDespesa.CodTipoDespesa != 0 ? tipoDespesa.CodTipoDespesa : config.CodTipoDespesa,
                    nome = tipoDespesa.NomeDespesa, flagAtivo = tipoDespesa.FlagAtivoTipoDespesa
                });
        }

        public void DeletarDespesa(TipoDespesaDTO tipoDespesa, ConfiguracaoDTO config)
        {
            // The id falls back to config.CodTipoDespesa when the DTO's id is 0.
            ConexaoBanco.Executar(config, "delete from tipodespesa where codtipodespesa = @codTipoDespesa",
                new { codTipoDespesa = tipoDespesa.CodTipoDespesa != 0 ? tipoDespesa.CodTipoDespesa : config.CodTipoDespesa });
        }
    }
}
