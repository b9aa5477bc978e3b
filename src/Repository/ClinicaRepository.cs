/*
 * Lazily created shared repository instance, plus a static file helper field that every caller
 * shares.
 */
using Dortanex.Helpers;
using System;

namespace Dortanex.Repository
{
    public class ClinicaRepository
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance on the first read of Current and returns that same
        /// object afterwards.
        /// </summary>
        static readonly Lazy<ClinicaRepository> lazy =
            new Lazy<ClinicaRepository>(() => new ClinicaRepository());

        public static ClinicaRepository Current => lazy.Value;

        public ClinicaRepository()
        {
        }

        public static IFileHelper fileHelper;
    }
}
