using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class CargoBLL
    {
        // the company is filtro.CodEmpr, else config.CodEmpr; filtro.CodCargo loads one position
        public List<CargoDTO> RetornarTodosCargos(CargoDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<CargoDTO>(config,
                @"select codcargo, codempr, nomecargo, cargoativo, possuisupervisor, dthrcadcargo
                    from cargo
                   where (@codEmpr = 0 or codempr = @codEmpr)
                     and (@codCargo = 0 or codcargo = @codCargo)
                   order by nomecargo",
                new { codEmpr = filtro.CodEmpr != 0 ? filtro.CodEmpr : config.CodEmpr, codCargo = filtro.CodCargo });
        }
    }
}
