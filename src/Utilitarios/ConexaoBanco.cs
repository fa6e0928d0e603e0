/*
 * Every call opens its own Npgsql connection through CriarComando and disposes it when its work is
 * done. Consultar maps each row onto a new T through Preencher. Escalar returns the first column
 * of the first row. Executar returns the count that ExecuteNonQuery reports. The class keeps no
 * fields, so nothing is shared between calls and they need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using Npgsql;
using Torrinia.DTO;

namespace Torrinia.Utilitarios
{
    /// <summary>
    /// Runs the BLL's SQL on the database that ConfiguracaoDTO names (TipoBanco + TipoConexao: a connection string in Web.config).
    /// Parameters come from the properties of an anonymous object (@name); DateTime.MinValue and null are written as NULL.
    /// A column named "A.B" fills property B of the object in property A, created when missing; a NULL string is read as "".
    /// </summary>
    public static class ConexaoBanco
    {
        /// <summary>
        /// The connection-string name is built by concatenation: TipoBanco 1 and TipoConexao 2 give
        /// "Banco1Conexao2". The command comes back with its connection already open, so the caller
        /// must dispose both the command and command.Connection.
        /// </summary>
        private static NpgsqlCommand CriarComando(ConfiguracaoDTO config, string sql, object parametros)
        {
            ConnectionStringSettings conexao = ConfigurationManager.ConnectionStrings["Banco" + config.TipoBanco + "Conexao" + config.TipoConexao];
            // A name missing from Web.config fails here, before any connection is created.
            if (conexao == null)
                throw new ConfigurationErrorsException("Banco de dados não configurado: TipoBanco " + config.TipoBanco + ", TipoConexao " + config.TipoConexao);

            NpgsqlConnection connection = new NpgsqlConnection(conexao.ConnectionString);
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            if (parametros != null)
            {
                // Each public instance property becomes one parameter under its own name, so the
                // @names in the SQL must match the property names.
                foreach (PropertyInfo propriedade in parametros.GetType().GetProperties())
                {
                    object valor = propriedade.GetValue(parametros, null);
                    // An unset DTO date keeps DateTime.MinValue, so it reaches the database as
                    // NULL instead of as the year 1.
                    if (valor is DateTime && (DateTime)valor == DateTime.MinValue)
                        valor = null;
                    command.Parameters.AddWithValue(propriedade.Name, valor ?? DBNull.Value);
                }
            }
            connection.Open();
            return command;
        }

        public static List<T> Consultar<T>(ConfiguracaoDTO config, string sql, object parametros = null) where T : new()
        {
            List<T> lista = new List<T>();
            // The usings dispose in reverse order (reader, then connection, then command), and
            // they run even when mapping throws.
            using (NpgsqlCommand command = CriarComando(config, sql, parametros))
            using (command.Connection)
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    T item = new T();
                    // Columns are matched to properties by name, so every selected column must
                    // match a property of T, or a nested path under it, for mapping to succeed.
                    for (int i = 0; i < reader.FieldCount; i++)
                        Preencher(item, reader.GetName(i), reader.IsDBNull(i) ? null : reader.GetValue(i));
                    lista.Add(item);
                }
            }
            return lista;
        }

        public static object Escalar(ConfiguracaoDTO config, string sql, object parametros = null)
        {
            using (NpgsqlCommand command = CriarComando(config, sql, parametros))
            using (command.Connection)
            {
                object valor = command.ExecuteScalar();
                // ExecuteScalar gives null when there are no rows and DBNull for a NULL value, so
                // both cases leave this method as null.
                return valor == DBNull.Value ? null : valor;
            }
        }

        /// <summary>
        /// Meant for insert, update and delete statements; for example, an update that touches
        /// three rows returns 3.
        /// </summary>
        public static int Executar(ConfiguracaoDTO config, string sql, object parametros = null)
        {
            using (NpgsqlCommand command = CriarComando(config, sql, parametros))
            using (command.Connection)
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Walks the dotted path. For the column "Perfil.CodPerfil", the Perfil property of the
        /// item is read, or created if it is null, and then CodPerfil is set on that object. Names
        /// match case-insensitively, so PostgreSQL's lowercase column names fill PascalCase
        /// properties.
        /// </summary>
        private static void Preencher(object item, string coluna, object valor)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            string[] caminho = coluna.Split('.');
            for (int i = 0; i < caminho.Length - 1; i++)
            {
                PropertyInfo filho = item.GetType().GetProperty(caminho[i], flags);
                object objeto = filho.GetValue(item, null);
                if (objeto == null)
                {
                    // The nested type must have a public parameterless constructor for this call
                    // to work.
                    objeto = Activator.CreateInstance(filho.PropertyType);
                    filho.SetValue(item, objeto, null);
                }
                item = objeto;
            }
            PropertyInfo propriedade = item.GetType().GetProperty(caminho[caminho.Length - 1], flags);
            // Only strings get a default for NULL. A NULL in any other column leaves the property
            // at its type default, such as 0 or DateTime.MinValue.
            if (valor == null && propriedade.PropertyType == typeof(string))
                valor = string.Empty;
            if (valor != null)
                propriedade.SetValue(item, Convert.ChangeType(valor, propriedade.PropertyType), null);
        }
    }
}
