/*
 * Groups a list of UNI relations, a list of BKI filters and a field name. The lists start null,
 * and the setters store whatever list is passed, so the caller and this object share it.
 */
using System.Collections.Generic;

namespace A
{
    internal sealed class NNI
    {
        private List<UNI> _relations;

        private List<BKI> _filters;

        private string _field;

        public List<UNI> Relations
        {
            get
            {
                return _relations;
            }
            set
            {
                _relations = value;
            }
        }

        public List<BKI> Filters
        {
            get
            {
                return _filters;
            }
            set
            {
                _filters = value;
            }
        }

        public string Field
        {
            get
            {
                return _field;
            }
            set
            {
                _field = value;
            }
        }
    }
}
