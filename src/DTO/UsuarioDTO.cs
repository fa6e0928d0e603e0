/*
 * Holds a login user with its profile, the employee's name, company and timestamps, plus a start
 * and an end address with their coordinates as strings. When ConexaoBanco reads a column named
 * "Perfil.X", it creates the Perfil object if needed and fills its X property.
 */
using System;

namespace Torrinia.DTO
{
    public class UsuarioDTO
    {
        public int CodUsu { get; set; }
        public string LoginUsu { get; set; }
        public string SenhaUsu { get; set; }
        public PerfilDTO Perfil { get; set; }
        public string NomeFuncionario { get; set; }
        public DateTime DtInclusaoUsu { get; set; }
        public DateTime DtHrUltimaAtualizacao { get; set; }
        public int CodEmpr { get; set; }
        public string LogradouroIni { get; set; }
        public string LogradouroFim { get; set; }
        public string LatitudeLogIni { get; set; }
        public string LongitudeLogIni { get; set; }
        public string LatitudeLogFim { get; set; }
        public string LongitudeLogFim { get; set; }
    }
}
