/*
 * Maintains job positions in the cargo table: listing by company and code, inserting with the
 * generated code written back, updating the name and flags, and deleting by code. When the DTO
 * leaves the company or the position at zero, config supplies it.
 */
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
            // Zero codes drop their conditions, so with both filtro.CodEmpr and config.CodEmpr at
            // 0 every company's positions come back, sorted by name.
            return ConexaoBanco.Consultar<CargoDTO>(config,
                @"select codcargo, codempr, nomecargo, cargoativo, possuisupervisor, dthrcadcargo
                    from cargo
                   where (@codEmpr = 0 or codempr = @codEmpr)
                     and (@codCargo = 0 or codcargo = @codCargo)
                   order by nomecargo",
                new { codEmpr = filtro.CodEmpr != 0 ? filtro.CodEmpr : config.CodEmpr, codCargo = filtro.CodCargo });
        }

        public void InserirCargo(CargoDTO cargo, ConfiguracaoDTO config)
        {
            // The returning clause yields the new codcargo, copied into cargo.CodCargo; a null
            // name is stored as an empty string and a null DtHrCadCargo becomes the database's
            // now().
            cargo.CodCargo = System.Convert.ToInt32(ConexaoBanco.Escalar(config,
                @"insert into cargo (codempr, nomecargo, cargoativo, possuisupervisor, dthrcadcargo)
                  values (@codEmpr, @nomeCargo, @cargoAtivo, @possuiSupervisor, coalesce(@dtHrCadCargo, now())) returning codcargo",
                new
                {
                    codEmpr = cargo.CodEmpr != 0 ? cargo.CodEmpr : config.CodEmpr,
                    nomeCargo = cargo.NomeCargo ?? "",
                    cargoAtivo = cargo.CargoAtivo,
                    possuiSupervisor = cargo.PossuiSupervisor,
                    dtHrCadCargo = cargo.DtHrCadCargo
                }));
        }

        // the company and the registration date stay as they were
        public void AtualizarCargo(CargoDTO cargo, ConfiguracaoDTO config)
        {
            ConexaoBanco.Executar(config,
                @"update cargo set nomecargo = @nomeCargo, cargoativo = @cargoAtivo, possuisupervisor = @possuiSupervisor
                   where codcargo = @codCargo",
                new { codCargo = cargo.CodCargo, nomeCargo = cargo.NomeCargo ?? "", cargoAtivo = cargo.CargoAtivo, possuiSupervisor = cargo.PossuiSupervisor });
        }

        // a position that employees hold is not deleted: the foreign key's exception goes up to the page
        public void DeletarCargo(CargoDTO cargo, ConfiguracaoDTO config)
        {
            // A zero cargo.CodCargo falls back to config.CodCargo.
            ConexaoBanco.Executar(config, "delete from cargo where codcargo = @codCargo",
                new { codCargo = cargo.CodCargo != 0 ? cargo.CodCargo : config.CodCargo });
        }
    }
}
