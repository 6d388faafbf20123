// VotingWidgetQuestion, a question of a voting survey read from a CMS list entry, is the framework's
// Pelvedor.VTQuestion; the alias makes both one class.
global using VotingWidgetQuestion = Pelvedor.VTQuestion;
