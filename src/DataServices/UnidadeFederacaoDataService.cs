/*
 * Holds a fixed in-memory list of Brazil's 26 states plus the Distrito Federal, each with a
 * numeric Id, a full name and a two-letter Sigla, and makes no network call. The static
 * constructor fills the list once, before the type is first used, and GetAll hands out that single
 * list.
 */
using Dortanex.Models;
using System.Collections.Generic;

namespace Dortanex.DataServices
{
    public static class UnidadeFederacaoDataService
    {
        /// <summary>
        /// This is the one shared list; readonly fixes the reference, not the contents.
        /// </summary>
        private static readonly List<UnidadeFederacao> Unidades;

        static UnidadeFederacaoDataService()
        {
            // This must run before InsereUFs, which adds to the field. In the reverse order the
            // first Add throws, and the type becomes unusable through a
            // TypeInitializationException.
            Unidades = new List<UnidadeFederacao>();
            InsereUFs();
        }

        public static List<UnidadeFederacao> GetAll()
        {
            // Returns the shared instance, not a copy, so a caller that adds, removes or sorts it
            // changes what every later caller sees.
            return Unidades;
        }

        /// <summary>
        /// Inserts 27 entries in ascending Id order, which is also the order GetAll yields. Ids are
        /// unique but not contiguous (17 is followed by 21), so they can't serve as list indices;
        /// look entries up by value.
        /// </summary>
        private static void InsereUFs()
        {
            // Names keep their accents, as in Rondônia, so a lookup on Nome must match the exact
            // Unicode text, while each Sigla is two plain upper-case letters.
            var unidade = new UnidadeFederacao { Id = 11, Nome = "Rondônia", Sigla = "RO" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 12, Nome = "Acre", Sigla = "AC" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 13, Nome = "Amazonas", Sigla = "AM" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 14, Nome = "Roraima", Sigla = "RR" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 15, Nome = "Pará", Sigla = "PA" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 16, Nome = "Amapá", Sigla = "AP" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 17, Nome = "Tocantins", Sigla = "TO" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 21, Nome = "Maranhão", Sigla = "MA" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 22, Nome = "Piauí", Sigla = "PI" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 23, Nome = "Ceará", Sigla = "CE" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 24, Nome = "Rio Grande do Norte", Sigla = "RN" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 25, Nome = "Paraíba", Sigla = "PB" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 26, Nome = "Pernambuco", Sigla = "PE" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 27, Nome = "Alagoas", Sigla = "AL" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 28, Nome = "Sergipe", Sigla = "SE" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 29, Nome = "Bahia", Sigla = "BA" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 31, Nome = "Minas Gerais", Sigla = "MG" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 32, Nome = "Espírito Santo", Sigla = "ES" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 33, Nome = "Rio de Janeiro", Sigla = "RJ" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 35, Nome = "São Paulo", Sigla = "SP" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 41, Nome = "Paraná", Sigla = "PR" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 42, Nome = "Santa Catarina", Sigla = "SC" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 43, Nome = "Rio Grande do Sul", Sigla = "RS" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 50, Nome = "Mato Grosso do Sul", Sigla = "MS" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 51, Nome = "Mato Grosso", Sigla = "MT" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 52, Nome = "Goiás", Sigla = "GO" };
            Unidades.Add(unidade);

            unidade = new UnidadeFederacao { Id = 53, Nome = "Distrito Federal", Sigla = "DF" };
            // This is the last entry, so the list ends at Id 53 with 27 items.
            Unidades.Add(unidade);
        }
    }
}
