using Android.Content;
using Android.OS;
using System;
using Class = Java.Lang.Class;

namespace A
{
    /// <summary>
    /// Informacja o widoku kt rego wy przedstawiasz D
    /// </summary>
    internal sealed class FragmentInfo
    {
        private Android.Support.V4.App.Fragment instance;
        private Type fragmentType;
        private Bundle args;
        private string title;
        /// <summary>
        /// Instance F jeeli ten element zawiera ju utworzony obiekt to zostanie uyty. Podczas wielokrotnego odtwarzania obiekt
        /// bdzie taki sam. Jeeli obiekt zostanie zamknity i nie jest referencjonowany to istnieje wiksza szansa e zostanie usunity
        /// i przy otworzeniu zostanie utworzony nowy obiekt.
        /// </summary>
        internal Android.Support.V4.App.Fragment Instance
        {
            get
            {
                return instance;
            }

            set
            {
                instance = value;
            }
        }
        /// <summary>
        /// typ widoku columna Fragment zawiera typ widoku (Fragment) ktry nam si przyda podczas wyszukiwania 
        /// </summary>
        internal Type Fragment
        {
            get
            {
                return fragmentType;
            }

            set
            {
                fragmentType = value;
            }
        }

        internal Bundle Args
        {
            get
            {
                return args;
            }

            set
            {
                args = value;
            }
        }

        internal string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }
    }
    internal sealed class FragmentFactory
    {
        internal static Android.Support.V4.App.Fragment CreateFragment(Context context, FragmentInfo info)
        {

            try
            {
                // Without a description there is nothing to create, so null is returned.
                if (info == null)
                {

                    return null;

                }
                // A cached instance is reused only while it is not being removed; a fragment in
                // removal is replaced by a fresh one so the screen is not shown from a dying
                // object.
                if (info.Instance != null)
                {
                    if (!info.Instance.IsRemoving)
                    {
                        return info.Instance;
                    }
                }
                // Fragment.Instantiate takes a Java class name, so the .NET type is mapped through
                // Class.FromType first; a null Fragment type throws here and ends in the catch.
                Android.Support.V4.App.Fragment type = Android.Support.V4.App.Fragment.Instantiate(context, Class.FromType(info.Fragment).Name, info.Args);
                // The same bundle is assigned again so Arguments always equals info.Args on the
                // returned fragment.
                type.Arguments = info.Args;
                return type;
            }
            catch (System.Exception ex)
            {
                // Any failure while creating is logged with the full exception text instead of
                // being thrown, and the caller gets null.
                YK.G(YTB.V(298770), new object[] { ex.ToString() });
            }
            return null;
        }
    }
}
