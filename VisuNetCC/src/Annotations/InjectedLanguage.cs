namespace VisuNetCC.Annotations
{
    /// <summary>
    /// Indicates the type of injected language present in the annotated string literal.
    /// </summary>
    public enum InjectedLanguage
    {
        /// <summary>
        /// Values follow implicit declaration order; inserting a member renumbers those after it.
        /// </summary>
        CSS,

        HTML,

        JAVASCRIPT,

        JSON,

        XML,
    }
}
