// VotingWidgetOfferedAnswer, an answer option offered with a voting question (read from a CMS list entry),
// is the class MZC that the framework also calls VTAnswerOption; the alias makes all one class.
global using VotingWidgetOfferedAnswer = MZC;
