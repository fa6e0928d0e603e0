/*
 * Reads and maintains customer types per company. Each method resolves ids from the DTO first and
 * from ConfiguracaoDTO when the DTO holds 0, then runs one statement through ConexaoBanco.
 */
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class TipoClienteBLL
    {
        // the company is filtro.CodEmpr, else config.CodEmpr; filtro.CodTipoCliente (else config's) loads one type
        public List<TipoClienteDTO> RetornarTodosTiposClientes(TipoClienteDTO filtro, ConfiguracaoDTO config)
        {
            // Either resolved id at 0 removes its filter, so with both at 0 every company's types
            // come back, sorted by name.
            return ConexaoBanco.Consultar<TipoClienteDTO>(config,
                @"select codtipocliente, codempr, nometipocliente, flagativotipocliente, dthrcadtipocliente
                    from tipocliente
                   where (@codEmpr = 0 or codempr = @codEmpr)
                     and (@codTipoCliente = 0 or codtipocliente = @codTipoCliente)
                   order by nometipocliente",
                new
                {
                    codEmpr = filtro.CodEmpr != 0 ? filtro.CodEmpr : config.CodEmpr,
                    codTipoCliente = filtro.CodTipoCliente != 0 ? filtro.CodTipoCliente : config.CodTipoCliente
                });
        }

        public void InserirTipoCliente(TipoClienteDTO tipoCliente, ConfiguracaoDTO config)
        {
            // The new id from returning is written back into the DTO, and a null date parameter
            // makes the database store now() instead.
            tipoCliente.CodTipoCliente = (int)ConexaoBanco.Escalar(config,
                @"insert into tipocliente (codempr, nometipocliente, flagativotipocliente, dthrcadtipocliente)
                  values (@codEmpr, @nome, @flagAtivo, coalesce(@dtHrCad, now())) returning codtipocliente",
                new
                {
                    codEmpr = tipoCliente.CodEmpr != 0 ? tipoCliente.CodEmpr : config.CodEmpr,
                    nome = tipoCliente.NomeTipoCliente, flagAtivo = tipoCliente.FlagAtivoTipoCliente, dtHrCad = tipoCliente.DtHrCadTipoCliente
                });
        }

        public void AtualizarTipoCliente(TipoClienteDTO tipoCliente, ConfiguracaoDTO config)
        {
            // Only the name and active flag change; codempr and the creation date keep their
            // stored values.
            ConexaoBanco.Executar(config,
                @"update tipocliente set nometipocliente = @nome, flagativotipocliente = @flagAtivo where codtipocliente = @codTipoCliente",
                new
                {
                    codTipoCliente = tipoCliente.CodTipoCliente != 0 ? tipoCliente.CodTipoCliente : config.CodTipoCliente,
                    nome = tipoCliente.NomeTipoCliente, flagAtivo = tipoCliente.FlagAtivoTipoCliente
                });
        }

        public void DeletarTipoCliente(TipoClienteDTO tipoCliente, ConfiguracaoDTO config)
        {
            // The row is matched by id alone, without codempr, and with both ids at 0 the
            // statement targets codtipocliente = 0.
            ConexaoBanco.Executar(config, "delete from tipocliente where codtipocliente = @codTipoCliente",
                new { codTipoCliente = tipoCliente.CodTipoCliente != 0 ? tipoCliente.CodTipoCliente : config.CodTipoCliente });
        }
    }
}
