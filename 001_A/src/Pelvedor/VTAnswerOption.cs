// VTAnswerOption, an answer option of a voting question read from a CMS list entry (question id, order,
// name, description, long description, image and media links), is the class MZC; the alias makes both one class.
global using VTAnswerOption = MZC;
