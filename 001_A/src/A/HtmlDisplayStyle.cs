namespace A {
    /// <summary>
    /// Indicates the visual appearance of the data within a Control when that Control is a HTMLControl
    /// </summary>
    internal enum HtmlDisplayStyle {
        // The data is shown within a DIV tag
        Div = 0,
        // The data has a label tag
        Label = 1,
        // The data has a p tag and a label tag
        ParagraphAndLabel = 2
    }
}
