namespace MeldaRo.Tools
{
    /// <summary>
    /// Names of texts that every part's resource file holds in all languages; a property names them as the
    /// <c>ResourceName</c> of its display attribute, and the property grid looks them up in the part's resources.
    /// </summary>
    public static class MultilingualResXLookup
    {
        public const string Export = nameof(Export);

        public const string Import = nameof(Import);
    }
}
