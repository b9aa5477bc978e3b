namespace RefitInternalGenerated
{
    /// <summary>
    /// Marks generated Refit clients so the linker keeps them; Refit's generated companion file
    /// used to declare it.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    sealed class PreserveAttribute : System.Attribute
    {
    }
}
