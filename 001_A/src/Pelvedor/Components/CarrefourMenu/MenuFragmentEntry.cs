/*
 * Holds what is needed to show one menu fragment: a built instance if there is one, the fragment
 * type and argument bundle used to build a new one, and a title. MenuFragmentFactory reads these
 * fields and reuses Instance when it can.
 */
using System;
using Android.OS;
using Android.Support.V4.App;

namespace Pelvedor.Components.CarrefourMenu
{
    internal sealed class MenuFragmentEntry
    {
        /// <summary>
        /// May be null, in which case the factory builds a fragment from Fragment and Args.
        /// </summary>
        private Fragment instance;

        private Type fragmentType;

        private Bundle args;

        private string title;

        internal Fragment Instance
        {
            get
            {
                return this.instance;
            }
            set
            {
                this.instance = value;
            }
        }

        /// <summary>
        /// This must be a managed type that maps to a Java fragment class, because the factory
        /// instantiates it by that class's name.
        /// </summary>
        internal Type Fragment
        {
            get
            {
                return this.fragmentType;
            }
            set
            {
                this.fragmentType = value;
            }
        }

        internal Bundle Args
        {
            get
            {
                return this.args;
            }
            set
            {
                this.args = value;
            }
        }

        internal string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
    }
}
