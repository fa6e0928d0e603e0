/*
 * Handles users. Login checks a trimmed, case-insensitive login plus an exact password and writes
 * the match into ConfiguracaoDTO. Listing joins each user's employee and profile. Insert and full
 * update share Parametros, so both trim the login and turn null texts into empty ones.
 */
using System;
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class UsuarioBLL
    {
        // on success sets config.CodUsu and config.CodEmpr; both stay 0 otherwise
        public void ValidarLoginUsuario(UsuarioDTO usuario, ConfiguracaoDTO config)
        {
            // If several rows match, the loop leaves the last one's ids in config; with no match
            // the body never runs and config keeps what it had.
            foreach (UsuarioDTO encontrado in ConexaoBanco.Consultar<UsuarioDTO>(config,
                "select codusu, codempr from usuario where lower(loginusu) = lower(@login) and senhausu = @senha",
                new { login = (usuario.LoginUsu ?? "").Trim(), senha = usuario.SenhaUsu ?? "" }))
            {
                config.CodUsu = encontrado.CodUsu;
                config.CodEmpr = encontrado.CodEmpr;
            }
        }

        // CodUsu 0 = every user; NomeFuncionario is the name of the user's employee
        public List<UsuarioDTO> RetornarUsuarios(UsuarioDTO filtro, ConfiguracaoDTO config)
        {
            // The left joins keep users that have no employee or profile, and a user with several
            // funcionario rows appears once per row. PostgreSQL's ascending order puts users with
            // no employee name last. The quoted dotted aliases name the nested Perfil properties.
            return ConexaoBanco.Consultar<UsuarioDTO>(config,
                @"select u.codusu, u.codempr, u.loginusu, u.senhausu, u.dtinclusaousu, u.dthrultimaatualizacao,
                         u.logradouroini, u.logradourofim, u.latitudelogini, u.longitudelogini, u.latitudelogfim, u.longitudelogfim,
                         f.nomefunc as nomefuncionario, p.codperfil as ""Perfil.CodPerfil"", p.nomperfil as ""Perfil.NomPerfil""
                    from usuario u
                    left join funcionario f on f.codusu = u.codusu
                    left join perfil p on p.codperfil = u.codperfil
                   where (@codUsu = 0 or u.codusu = @codUsu)
                     and (@codEmpr = 0 or u.codempr = @codEmpr)
                   order by f.nomefunc",
                new { codUsu = filtro.CodUsu, codEmpr = filtro.CodEmpr });
        }

        // the password is stored as typed
        public void InserirUsuario(UsuarioDTO usuario, ConfiguracaoDTO config)
        {
            // The new id goes into config.CodUsu, not into usuario.CodUsu, and Convert.ToInt32
            // accepts either an int or a long result. A null inclusion date lets now() fill
            // dtinclusaousu.
            config.CodUsu = Convert.ToInt32(ConexaoBanco.Escalar(config,
                @"insert into usuario (codempr, codperfil, loginusu, senhausu, dtinclusaousu, logradouroini, logradourofim,
                                       latitudelogini, longitudelogini, latitudelogfim, longitudelogfim)
                  values (@codEmpr, @codPerfil, @login, @senha, coalesce(@dtInclusao, now()), @logradouroIni, @logradouroFim,
                          @latitudeIni, @longitudeIni, @latitudeFim, @longitudeFim)
                  returning codusu",
                Parametros(usuario)));
        }

        // an empty password keeps the stored one (the edit page does not show it)
        public void AlterarDadosUsuario(UsuarioDTO usuario, ConfiguracaoDTO config)
        {
            // Parametros turns a null password into an empty string, which nullif turns into null,
            // so coalesce keeps senhausu. Codempr is never updated, and the row is chosen by
            // usuario.CodUsu with no config fallback.
            ConexaoBanco.Executar(config,
                @"update usuario set codperfil = @codPerfil, loginusu = @login, senhausu = coalesce(nullif(@senha, ''), senhausu), dthrultimaatualizacao = now(),
                         logradouroini = @logradouroIni, logradourofim = @logradouroFim, latitudelogini = @latitudeIni,
                         longitudelogini = @longitudeIni, latitudelogfim = @latitudeFim, longitudelogfim = @longitudeFim
                   where codusu = @codUsu",
                Parametros(usuario));
        }

        public void AlterarSenhaUsuario(UsuarioDTO usuario, ConfiguracaoDTO config)
        {
            // Unlike the full update, a null or empty password is written here as an empty string;
            // a CodUsu of 0 falls back to config.CodUsu.
            ConexaoBanco.Executar(config,
                "update usuario set senhausu = @senha, dthrultimaatualizacao = now() where codusu = @codUsu",
                new { senha = usuario.SenhaUsu ?? "", codUsu = usuario.CodUsu != 0 ? usuario.CodUsu : config.CodUsu });
        }

        private static object Parametros(UsuarioDTO usuario)
        {
            // The login is trimmed here just as ValidarLoginUsuario trims it, so a stored login
            // and a later lookup compare the same text; a missing Perfil sends codPerfil 0.
            return new
            {
                codUsu = usuario.CodUsu,
                codEmpr = usuario.CodEmpr,
                codPerfil = usuario.Perfil != null ? usuario.Perfil.CodPerfil : 0,
                login = (usuario.LoginUsu ?? "").Trim(),
                senha = usuario.SenhaUsu ?? "",
                dtInclusao = usuario.DtInclusaoUsu,
                logradouroIni = usuario.LogradouroIni,
                logradouroFim = usuario.LogradouroFim,
                latitudeIni = usuario.LatitudeLogIni,
                longitudeIni = usuario.LongitudeLogIni,
                latitudeFim = usuario.LatitudeLogFim,
                longitudeFim = usuario.LongitudeLogFim
            };
        }
    }
}
