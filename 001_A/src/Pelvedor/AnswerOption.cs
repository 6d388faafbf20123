// AnswerOption, an answer option of a voting question read from a CMS list entry (question id, order,
// description, long description, image and media links), is the class MZC that the framework also calls
// VTAnswerOption; the alias makes all one class.
global using AnswerOption = MZC;
