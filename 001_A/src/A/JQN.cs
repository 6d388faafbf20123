/*
 * Builds items that either carry a name or hold a pattern string in Q, made from a command, an
 * argument and an optional "[PRE]" marker. Callers can attach any number of pass conditions with
 * V(Func<bool>). U reports whether any conditions exist, and H evaluates them. JQN adds an
 * application target: its H starts that target through UIManager.StartActivity only after the
 * inherited checks pass, and its U is always true.
 */
using System;

namespace A
{
    internal class PQN : AQN
    {
        string category;
        Func<bool> predicate;

        public PQN(string name, string category = null)
            : base(name)
        {
            Category = category;
        }

        public PQN(string command, string argument, string category = null, bool prefix = false)
        {
            Category = category;

            // With command "go", argument "x" and prefix true, the parts join as "/(?i)go/x[PRE]".
            // The single-argument V then wraps that as "[/(?i)go/x[PRE]]" before it is stored in
            // Q.
            Q = V(string.Format("{0}{1}{2}", QL(command), LL(argument), prefix ? V() : string.Empty));
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public void V(Func<bool> condition)
        {
            // Conditions chain as a multicast delegate; H runs each one and passes only if all do.
            predicate += condition;
        }

        public virtual bool U
        {
            get { return predicate != null; }
        }

        public virtual bool H()
        {
            // Starts true so an item with no conditions passes, and &= still calls every condition
            // after one has failed.
            bool passed = true;
            if (predicate != null)
                foreach (Func<bool> check in predicate.GetInvocationList())
                    passed &= check();
            return passed;
        }

        protected override void G()
        {
            Pelvedor.Scripting.ControlProxy proxy;
            Layout.Controls.TryGetValue("titleLabel", out proxy);
            base.G();
        }

        public static string V(string value)
        {
            return string.Format("[{0}]", value);
        }

        public static string V()
        {
            return "[PRE]";
        }

        public static string QL(string value)
        {
            return string.Format(@"/(?i){0}", value);
        }

        public static string V(string value, bool flag = false)
        {
            return string.Format("^{0}$/i", value, flag);
        }

        public static string LL(string value)
        {
            return string.Format("/{0}", value);
        }
    }

    sealed class JQN : PQN
    {
        Pelvedor.ApplicationItem target;

        public JQN(string name, Pelvedor.ApplicationItem target, string category = null)
            : base(name, category)
        {
            this.target = target;
        }

        public JQN(string command, string argument, Pelvedor.ApplicationItem target, string category = null)
            : base(command, argument, category, true)
        {
            this.target = target;
        }

        /// <summary>
        /// True even when no conditions were added, unlike the base property.
        /// </summary>
        public override bool U
        {
            get
            {
                return true;
            }
        }

        public override bool H()
        {
            // Returns false and starts nothing when a condition fails or no target was given.
            if (base.H())
                if (target != null)
                {
                    Pelvedor.UIManager.StartActivity(target);
                    return true;
                }

            return false;
        }
    }
}
