// ValueSource is the name that the other version of ValueExpression (ConstantValue) gives to the script value
// source IScriptValue; the alias makes both one type.
global using ValueSource = Pelvedor.IScriptValue;
