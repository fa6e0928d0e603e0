/*
 * Maintains employees in the funcionario table together with their linked user, profile and
 * position. The listing joins those tables into nested objects, and insert and update share
 * Parametros. Delete removes the employee row and then the user it pointed to, using the code that
 * the first delete returns.
 */
using System;
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class FuncionarioBLL
    {
        // 0 (or a missing Usuario/Perfil) means no filter on that field
        public List<FuncionarioDTO> RetornarTodosFuncionarios(FuncionarioDTO filtro, ConfiguracaoDTO config)
        {
            // A missing Usuario or Perfil is replaced by a fresh object, so the parameter reads
            // below never dereference null.
            UsuarioDTO usuario = filtro.Usuario ?? new UsuarioDTO();
            PerfilDTO perfil = usuario.Perfil ?? new PerfilDTO();
            // Left joins keep employees with no user, profile or position and leave those nested
            // fields empty. A nonzero codPerfil still drops employees without a user, because
            // u.codperfil is then NULL and the comparison fails. nomefunc also fills
            // Usuario.NomeFuncionario.
            return ConexaoBanco.Consultar<FuncionarioDTO>(config,
                @"select f.codfunc, f.codempr, f.codgestorfunc, f.nomefunc, f.cpffunc, f.tel1func, f.flagativofunc, f.dthrcadfunc,
                         u.codusu as ""Usuario.CodUsu"", u.loginusu as ""Usuario.LoginUsu"", u.senhausu as ""Usuario.SenhaUsu"",
                         f.nomefunc as ""Usuario.NomeFuncionario"", u.dtinclusaousu as ""Usuario.DtInclusaoUsu"", u.codempr as ""Usuario.CodEmpr"",
                         u.logradouroini as ""Usuario.LogradouroIni"", u.logradourofim as ""Usuario.LogradouroFim"",
                         u.latitudelogini as ""Usuario.LatitudeLogIni"", u.longitudelogini as ""Usuario.LongitudeLogIni"",
                         u.latitudelogfim as ""Usuario.LatitudeLogFim"", u.longitudelogfim as ""Usuario.LongitudeLogFim"",
                         p.codperfil as ""Usuario.Perfil.CodPerfil"", p.nomperfil as ""Usuario.Perfil.NomPerfil"",
                         c.codcargo as ""Cargo.CodCargo"", c.nomecargo as ""Cargo.NomeCargo"", c.codempr as ""Cargo.CodEmpr""
                    from funcionario f
                    left join usuario u on u.codusu = f.codusu
                    left join perfil p on p.codperfil = u.codperfil
                    left join cargo c on c.codcargo = f.codcargo
                   where (@codEmpr = 0 or f.codempr = @codEmpr)
                     and (@codFunc = 0 or f.codfunc = @codFunc)
                     and (@codGestorFunc = 0 or f.codgestorfunc = @codGestorFunc)
                     and (@codUsu = 0 or f.codusu = @codUsu)
                     and (@codPerfil = 0 or u.codperfil = @codPerfil)
                   order by f.nomefunc",
                new { codEmpr = filtro.CodEmpr, codFunc = filtro.CodFunc, codGestorFunc = filtro.CodGestorFunc, codUsu = usuario.CodUsu, codPerfil = perfil.CodPerfil });
        }

        // funcionario.Usuario.CodUsu links the user made just before (InserirUsuario); sets funcionario.CodFunc
        public void InserirFuncionario(FuncionarioDTO funcionario, ConfiguracaoDTO config)
        {
            // codUsu and codCargo at 0 become NULL through nullif, while codGestorFunc is stored
            // as given. A null DtHrCadFunc becomes now(), and the returned codfunc goes into
            // funcionario.CodFunc.
            funcionario.CodFunc = Convert.ToInt32(ConexaoBanco.Escalar(config,
                @"insert into funcionario (codempr, codusu, codcargo, codgestorfunc, nomefunc, cpffunc, tel1func, flagativofunc, dthrcadfunc)
                  values (@codEmpr, nullif(@codUsu, 0), nullif(@codCargo, 0), @codGestorFunc, @nomeFunc, @cpfFunc, @tel1Func, @flagAtivo,
                          coalesce(@dtHrCad, now()))
                  returning codfunc",
                Parametros(funcionario)));
        }

        // the company and the registration date stay as they are
        public void AlterarFuncionario(FuncionarioDTO funcionario, ConfiguracaoDTO config)
        {
            // The user link, company and registration date are not touched by this update.
            ConexaoBanco.Executar(config,
                @"update funcionario set codcargo = nullif(@codCargo, 0), codgestorfunc = @codGestorFunc, nomefunc = @nomeFunc,
                         cpffunc = @cpfFunc, tel1func = @tel1Func, flagativofunc = @flagAtivo
                   where codfunc = @codFunc",
                Parametros(funcionario));
        }

        // removes the employee and then its user
        public void DeletarFuncionario(FuncionarioDTO funcionario, ConfiguracaoDTO config)
        {
            // The user's code is read through returning as the employee row is deleted, since
            // afterwards it could no longer be looked up; a zero CodFunc deletes config.CodFunc.
            object codUsu = ConexaoBanco.Escalar(config, "delete from funcionario where codfunc = @codFunc returning codusu",
                new { codFunc = funcionario.CodFunc != 0 ? funcionario.CodFunc : config.CodFunc });
            // Runs only after the employee row is gone, so that row no longer points at the user
            // being deleted.
            ConexaoBanco.Executar(config, "delete from usuario where codusu = @codUsu",
                new { codUsu = codUsu != null ? Convert.ToInt32(codUsu) : config.CodUsu });
        }

        private static object Parametros(FuncionarioDTO funcionario)
        {
            // Null text fields become empty strings, and an absent Usuario or Cargo gives 0, which
            // the SQL turns into NULL.
            return new
            {
                codFunc = funcionario.CodFunc,
                codEmpr = funcionario.CodEmpr,
                codUsu = funcionario.Usuario != null ? funcionario.Usuario.CodUsu : 0,
                codCargo = funcionario.Cargo != null ? funcionario.Cargo.CodCargo : 0,
                codGestorFunc = funcionario.CodGestorFunc,
                nomeFunc = funcionario.NomeFunc ?? "",
                cpfFunc = funcionario.CpfFunc ?? "",
                tel1Func = funcionario.Tel1Func ?? "",
                flagAtivo = funcionario.FlagAtivoFunc,
                dtHrCad = funcionario.DtHrCadFunc
            };
        }
    }
}
