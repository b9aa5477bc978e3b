/*
 * Federative unit with a numeric id, a name and an abbreviation, with no JSON mappings declared.
 */
namespace Dortanex.Models
{
    public class UnidadeFederacao
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Sigla { get; set; }

    }
}
