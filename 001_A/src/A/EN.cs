// [EN] is the name that a copy of the framework (NZL, a copy of TypeRepository) gives to AppmachineIDAttribute;
// the alias makes both one attribute, so that TypeRepository.RegisterTypes maps the id to the class (of classes
// that share an id, the indexer gives the first).
global using EN = System.AppmachineIDAttribute;
