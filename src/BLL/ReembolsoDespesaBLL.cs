/*
 * Stores expense records in reembolsodespesa and reads them joined with the employee and the
 * expense type. Besides listing, insert and update, two queries share the QuilometragemDoDia
 * fragment to find an employee's mileage expenses on one day. Delete removes an expense together
 * with the attachments that reference it.
 */
using System;
using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    // the employee of an expense is Funcionario.CodFunc; its type is written as CodDespesa and read back as TipoDespesa
    public class ReembolsoDespesaBLL
    {
        /// <summary>
        /// Compared with tipodespesa.nomedespesa for an exact match, so only a type with exactly
        /// this name counts as mileage.
        /// </summary>
        private const string Quilometragem = "QUILOMETRAGEM";

        // filters: CodEmpr, CodReembolsoDespesa, Funcionario.CodFunc (0 = all); config.HasManyFunc: the employees in config.ListCodFunc
        public List<ReembolsoDespesaDTO> RetornarReembolsoDespesas(ReembolsoDespesaDTO filtro, ConfiguracaoDTO config)
        {
            FuncionarioDTO funcionario = filtro.Funcionario ?? new FuncionarioDTO();
            // Inner joins drop any expense whose employee or type row is missing, and a NULL
            // codreembolso reads as 0. With HasManyFunc false the list is ignored; when it is
            // true, only employees in the array pass, and an empty array returns nothing. Results
            // come newest first, with ties broken by code descending.
            return ConexaoBanco.Consultar<ReembolsoDespesaDTO>(config,
                @"select r.codreembolsodespesa, coalesce(r.codreembolso, 0) as codreembolso, r.codempr, r.coddespesa, r.valordespesa, r.qtdkm,
                         r.dthrcadreembolsodespesa, r.observacao, r.flagautorizado, r.pago, r.logacoes,
                         f.codfunc as ""Funcionario.CodFunc"", f.codempr as ""Funcionario.CodEmpr"", f.nomefunc as ""Funcionario.NomeFunc"",
                         t.codtipodespesa as ""TipoDespesa.CodTipoDespesa"", t.codempr as ""TipoDespesa.CodEmpr"",
                         t.nomedespesa as ""TipoDespesa.NomeDespesa"", t.flagativotipodespesa as ""TipoDespesa.FlagAtivoTipoDespesa""
                    from reembolsodespesa r
                    join funcionario f on f.codfunc = r.codfunc
                    join tipodespesa t on t.codtipodespesa = r.coddespesa
                   where (@codEmpr = 0 or r.codempr = @codEmpr)
                     and (@codReembolsoDespesa = 0 or r.codreembolsodespesa = @codReembolsoDespesa)
                     and (@codFunc = 0 or r.codfunc = @codFunc)
                     and (not @muitos or r.codfunc = any(@lista))
                   order by r.dthrcadreembolsodespesa desc, r.codreembolsodespesa desc",
                new
                {
                    codEmpr = filtro.CodEmpr,
                    codReembolsoDespesa = filtro.CodReembolsoDespesa,
                    codFunc = funcionario.CodFunc,
                    muitos = config.HasManyFunc,
                    lista = (config.ListCodFunc ?? new List<int>()).ToArray()
                });
        }

        // QUILOMETRAGEM expenses of the employee on the expense's day; 0 when the expense itself is of another type
        public int RetornarQtdDespesaQuilometragem(ReembolsoDespesaDTO despesa, ConfiguracaoDTO config)
        {
            // Counts the rows of the shared fragment; for example, an employee with two mileage
            // expenses on the expense's day, codes 40 and 42, gives 2.
            return Convert.ToInt32(ConexaoBanco.Escalar(config,
                "select count(*) " + QuilometragemDoDia, ParametrosDoDia(despesa)));
        }

        public int RetornarCodigoDespesaQuilometragemDia(ReembolsoDespesaDTO despesa, ConfiguracaoDTO config)
        {
            // The lowest matching code, or 0 through coalesce when none matches; in the same case
            // as above it returns 40.
            return Convert.ToInt32(ConexaoBanco.Escalar(config,
                "select coalesce(min(r.codreembolsodespesa), 0) " + QuilometragemDoDia, ParametrosDoDia(despesa)));
        }

        /// <summary>
        /// The exists clause checks the type of the expense passed in, not of the rows. When that
        /// type isn't mileage, the whole filter is false, so the count is 0 and the code is 0. The
        /// day is compared as a date, so the time of day is ignored.
        /// </summary>
        private const string QuilometragemDoDia =
            @"from reembolsodespesa r
              join tipodespesa t on t.codtipodespesa = r.coddespesa
             where t.nomedespesa = @quilometragem
               and r.codfunc = @codFunc
               and cast(r.dthrcadreembolsodespesa as date) = cast(@dia as date)
               and exists (select 1 from tipodespesa d where d.codtipodespesa = @codDespesa and d.nomedespesa = @quilometragem)";

        private static object ParametrosDoDia(ReembolsoDespesaDTO despesa)
        {
            // A missing Funcionario yields the fresh object's CodFunc rather than throwing.
            return new
            {
                quilometragem = Quilometragem,
                codFunc = (despesa.Funcionario ?? new FuncionarioDTO()).CodFunc,
                dia = despesa.DtHrCadReembolsoDespesa.Date,
                codDespesa = despesa.CodDespesa
            };
        }

        public void InserirDespesa(ReembolsoDespesaDTO despesa, ConfiguracaoDTO config)
        {
            // No code is returned to the caller; CodReembolso 0 is stored as NULL and a null date
            // becomes now().
            ConexaoBanco.Executar(config,
                @"insert into reembolsodespesa (codreembolso, codempr, codfunc, coddespesa, valordespesa, qtdkm, dthrcadreembolsodespesa,
                                                observacao, flagautorizado, pago, logacoes)
                  values (nullif(@codReembolso, 0), @codEmpr, @codFunc, @codDespesa, @valorDespesa, @qtdKm, coalesce(@data, now()),
                          @observacao, @flagAutorizado, @pago, @logAcoes)",
                Parametros(despesa));
        }

        public void AtualizarDespesa(ReembolsoDespesaDTO despesa, ConfiguracaoDTO config)
        {
            // The company is part of the where clause, so an expense of another company matches no
            // row. That case, like an unknown code, is reported through config.Erro rather than an
            // exception. A null date keeps the stored one.
            int linhas = ConexaoBanco.Executar(config,
                @"update reembolsodespesa
                     set codreembolso = nullif(@codReembolso, 0), codfunc = @codFunc, coddespesa = @codDespesa, valordespesa = @valorDespesa,
                         qtdkm = @qtdKm, dthrcadreembolsodespesa = coalesce(@data, dthrcadreembolsodespesa), observacao = @observacao,
                         flagautorizado = @flagAutorizado, pago = @pago, logacoes = @logAcoes
                   where codreembolsodespesa = @codReembolsoDespesa and codempr = @codEmpr",
                Parametros(despesa));
            if (linhas == 0)
                config.Erro = "Despesa não encontrada.";
        }

        private static object Parametros(ReembolsoDespesaDTO despesa)
        {
            // Shared by insert and update; the insert ignores codReembolsoDespesa.
            return new
            {
                codReembolsoDespesa = despesa.CodReembolsoDespesa,
                codReembolso = despesa.CodReembolso,
                codEmpr = despesa.CodEmpr,
                codFunc = (despesa.Funcionario ?? new FuncionarioDTO()).CodFunc,
                codDespesa = despesa.CodDespesa,
                valorDespesa = despesa.ValorDespesa,
                qtdKm = despesa.QtdKm,
                data = despesa.DtHrCadReembolsoDespesa,
                observacao = despesa.Observacao,
                flagAutorizado = despesa.FlagAutorizado,
                pago = despesa.Pago,
                logAcoes = despesa.LogAcoes
            };
        }

        // the id comes in config.CodReembolsoDespesa; the expense's attachments (codreembolso = that id) go with it
        public void DeletarReembolsoDespesa(ReembolsoDespesaDTO despesa, ConfiguracaoDTO config)
        {
            // The data-modifying CTE runs in the same statement even though nothing reads it, so
            // the attachments and the expense go together. The id comes from config, and the
            // despesa argument is not read.
            ConexaoBanco.Executar(config,
                @"with anexos as (delete from anexotarefa where codreembolso = @id)
                  delete from reembolsodespesa where codreembolsodespesa = @id",
                new { id = config.CodReembolsoDespesa });
        }
    }
}
