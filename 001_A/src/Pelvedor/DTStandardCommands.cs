/*
 * Exposes three navigation commands under the library name "pelvedor", with public and non-public
 * exposure. Each one passes its argument to UIManager.NavigateTo, either as an entry string or as
 * a controller item id plus a select flag, with false as the third argument.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using Java.Nio;
using Java.Nio.Channels;
using Java.Security;
using System;
using System.Net.Http;

namespace Pelvedor
{
    /// <summary>
    /// Navigation commands exposed under the name "pelvedor", including non-public members.
    /// </summary>
    class DTStandardCommands : ICommandMethodLibrary
    {
        public Pelvedor.ExposureLevel LevelOfExposure => ExposureLevel.PublicAndNonPublic;

        public string Name => "pelvedor";

        public void Initialize()
        { }

        [InitUponWoke]
        internal void openEntry(string entry)
        {
            UIManager.NavigateTo(entry);
        }

        [InitUponWoke]
        internal void selectEntryByControllerItem(System.Guid controllerItemID)
        {
            // Behaves like openEntryByControllerItem with select fixed to true.
            UIManager.NavigateTo(controllerItemID, true, false);
        }


        [InitUponWoke]
        internal void openEntryByControllerItem(System.Guid controllerItemID, bool select)
        {
            UIManager.NavigateTo(controllerItemID, select, false);
        }
    }
}
