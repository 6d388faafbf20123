namespace A {
    /// <summary>
    /// Enum defining the states that a control implementing IContentContainer can be in
    /// </summary>
    internal enum ContentContainerState {
        // The default state, in which the Control.Content will be compiled to an object that implements IVisualElement
        Compiled = 0,
        // In this state, the value for the Control.Content property is a web service GET call that will retrieve IVisualElement
        // in the CMS 
        WebService = 1,
    }
}
