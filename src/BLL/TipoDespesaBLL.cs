using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class TipoDespesaBLL
    {
        public List<TipoDespesaDTO> RetornarTodosTiposDespesas(TipoDespesaDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<TipoDespesaDTO>(config,
                @"select codtipodespesa, codempr, nomedespesa, flagativotipodespesa, dthrcadtipodespesa
                    from tipodespesa
                   where (@codEmpr = 0 or codempr = @codEmpr)
                     and (@codTipoDespesa = 0 or codtipodespesa = @codTipoDespesa)
                   order by nomedespesa",
                new { codEmpr = filtro.CodEmpr, codTipoDespesa = filtro.CodTipoDespesa });
        }
    }
}
