// [AXQ] is the name that copies of the framework give to AppmachineIDAttribute; the alias makes both one
// attribute, so that TypeRepository.RegisterTypes maps the id to the class
// (of classes that share an id, the indexer gives the first).
global using AXQAttribute = System.AppmachineIDAttribute;
