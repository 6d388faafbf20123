/*
 * Picks the cached image file name and the list data source for news-style widgets. CKN names the
 * small home image from the widget name and id, with "News" as the default name. RKN maps the
 * upper-cased widget id to one of the MJ.HP Guids and wraps it in a QCL, passing null for ids it
 * does not list.
 */
namespace A
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Graphics;

    using Pelvedor;
    using Android.Support.V4.View;

    [ON("Intro")]
    [ON("Pushberichten")]
    [ON("News", 1, "PelveDor CMS")]
    sealed class SUL : YPL<TCL>
    {
        /// <summary>
        /// For Widget "Intro" and Id 7 the name is "Home_Cms_Intro-Id_7_small.jpg"; a null Widget
        /// gives "Home_Cms_News-Id_7_small.jpg".
        /// </summary>
        protected override string CKN(GPL widget)
        {
            return string.Format(
                "Home_Cms_{0}-Id_{1}_small.jpg",
                widget.Widget ?? "News",
                widget.Id);
        }

        protected override TCL RKN(GPL widget)
        {
            Guid? ot = null;
            switch (widget.WidgetId.ToUpper())
            {
                case /*introduction*/"GB_INTRODUCTORYTEXT":
                    ot = MJ.HP.EL;
                    break;
                case /*mededelingen*/"GB_MESSAGECENTER":
                    ot = MJ.HP.UL;
                    break;
                case /*pushberichten*/"GB_PUSHMESSAGE":
                    ot = MJ.HP.QN;
                    break;
                case /*newswidget, pelvedor feed*/"GB_NEWSSIMPLE":
                    ot = MJ.HP.KL;
                    break;
                case /*pelrodor*/"GB_MYSCHOOLNEWS":
                    ot = MJ.HP.YL;
                    break;
                case /*purple news*/"GB_PURPLENEWS":
                    ot = MJ.HP.V;
                    break;
                default:
                    break;
            }
            return new QCL(widget, ot, true);
        }
    }
}
