/*
 * Holds an access profile; UsuarioBLL fills CodPerfil and NomPerfil from the perfil table.
 */
using System;

namespace Torrinia.DTO
{
    public class PerfilDTO
    {
        public int CodPerfil { get; set; }
        public string NomPerfil { get; set; }
        public DateTime DtHrCadPerfil { get; set; }
        public int FlagAtivoPerfil { get; set; }
    }
}
