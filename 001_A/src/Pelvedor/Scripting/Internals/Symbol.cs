/*
 * Holds a name set at construction; the public _name field can still reassign it.
 */
namespace Pelvedor.Scripting.Internals
{
    public class Symbol
    {
        public string _name;

        public Symbol(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }
    }
}
