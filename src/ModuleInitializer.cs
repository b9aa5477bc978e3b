/*
 * A static Initialize method adds Canal and Mensagem to Realm's default schema types.
 */
using Realms;
using Realms.Schema;

internal class RealmModuleInitializer {
    public static void Initialize() => RealmSchema.AddDefaultTypes(new[] { typeof(Dortanex.Models.Canal), typeof(Dortanex.Models.Mensagem) });
}
