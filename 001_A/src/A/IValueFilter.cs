/*
 * Predicates testing values, keys, names and two kinds of input parameter for acceptance.
 */
namespace A
{
    internal interface IValueFilter
    {
        bool Matches(object value);

        bool Matches(string value);

        bool MatchesKey(string key);

        bool MatchesName(string name);

        bool Accepts(Pelvedor.IInputControl parameter);

        bool Accepts(Pelvedor.DataModel.WSInputParameter parameter);
    }
}
