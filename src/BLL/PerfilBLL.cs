using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class PerfilBLL
    {
        // config.CodPerfil: that profile alone (Perfil_Action; an operator's own profile in Usuario_Action).
        // filtro.CodPerfil alone: the profiles below the caller's, the ones it may register (Usuario_Action).
        public List<PerfilDTO> RetornarTodosPerfils(PerfilDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<PerfilDTO>(config,
                @"select codperfil, nomperfil, dthrcadperfil, flagativoperfil
                    from perfil
                   where (@codPerfil = 0 or codperfil = @codPerfil)
                     and (@codPerfil <> 0 or @codPerfilAcima = 0 or codperfil > @codPerfilAcima)
                   order by codperfil",
                new { codPerfil = config.CodPerfil, codPerfilAcima = filtro.CodPerfil });
        }

        public void InserirPerfil(PerfilDTO perfil, ConfiguracaoDTO config)
        {
            perfil.CodPerfil = System.Convert.ToInt32(ConexaoBanco.Escalar(config,
                @"insert into perfil (nomperfil, dthrcadperfil, flagativoperfil)
                  values (@nomPerfil, coalesce(@dtHrCadPerfil, now()), @flagAtivoPerfil) returning codperfil",
                new { nomPerfil = perfil.NomPerfil ?? "", dtHrCadPerfil = perfil.DtHrCadPerfil, flagAtivoPerfil = perfil.FlagAtivoPerfil }));
        }

        // the registration date stays as it was
        public void AtualizarPerfil(PerfilDTO perfil, ConfiguracaoDTO config)
        {
            ConexaoBanco.Executar(config,
                "update perfil set nomperfil = @nomPerfil, flagativoperfil = @flagAtivoPerfil where codperfil = @codPerfil",
                new { codPerfil = perfil.CodPerfil, nomPerfil = perfil.NomPerfil ?? "", flagAtivoPerfil = perfil.FlagAtivoPerfil });
        }

        // a profile that users hold is not deleted: the foreign key's exception goes up to the page
        public void DeletarPerfil(PerfilDTO perfil, ConfiguracaoDTO config)
        {
            ConexaoBanco.Executar(config, "delete from perfil where codperfil = @codPerfil",
                new { codPerfil = perfil.CodPerfil != 0 ? perfil.CodPerfil : config.CodPerfil });
        }
    }
}
