/*
 * Prepares widgets that show content lists, detail entries and questionnaires, and moves between
 * the items they hold. PreInitializeWidget acts only when a widget has exactly one data source. In
 * that case it either hands the widget to the restricted path, or it sets a layout style, copies
 * properties and picks a controller type (detail, content-options, playlist or default).
 * BuildItemList wraps LJL entries as KLN items, optionally filtered by an id read from the widget.
 * SetCurrentItem and GetCurrentItem store and read the current item and the full list under two
 * argument keys, and MoveNext and MovePrevious step through that list by index.
 * InitializeQuestionnaire stores a JLN object on the widget so that GetQuestionnaire can read it
 * back, and QuestionnaireVotingSource builds an Id-based string and a QCL for a widget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.App;

using Newtonsoft.Json;

using Android.Media;
using System.Net.Http;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace A
{
    static class QuestionerWidgetHelper
    {
        /// <summary>
        /// Dispatches on the exact runtime type, because GetType is compared with Equals. A
        /// List&lt;ILN&gt; is returned as the same instance, and an LJL goes through BuildItemList.
        /// Null, a subclass of either type, or any other type yields null.
        /// </summary>
        internal static List<ILN> ToItemList(object source, GPL widget)
        {
            if(source == null)
            {
                return null;
            }

            var type = source.GetType();
            if(type.Equals(typeof(List<ILN>)))
            {
                return (List<ILN>)source;
            }
            else if(type.Equals(typeof(LJL)))
            {
                return BuildItemList(source as LJL, widget);
            }
            return null;
        }

        internal static void PreInitializeWidget(
            GPL item,
            Type controllerType,
            Type detailControllerType,
            Type playlistControllerType)
        {
            // With zero or several data sources nothing below runs, so ControllerType keeps
            // whatever value it already had.
            if(item.DataSources.Count == 1)
            {
                var dataSource = item.DataSources.FirstOrDefault();
                // The restricted path configures the widget fully and returns true, which skips
                // the style, copy and controller steps below.
                if(TryPreInitializeRestrictedWidget(item, dataSource))
                {
                    return;
                }

                // The style is set before the copy, and the copy does not overwrite. If the data
                // source also carries the style key, CopyProperties logs that key and skips it, so
                // the style set here wins.
                ApplyLayoutStyle(item, dataSource);
                CopyProperties(item, dataSource, false, dataSource.CustomProperties.AllKeys.ToArray());

                // When the style key holds the value that ApplyLayoutStyle assigns for the second
                // widget name, a detail QCL is built. If its data is an LJL with exactly one
                // entry, the widget goes straight to the detail controller with that entry as the
                // current item.
                if(item[OJK.N(42799)] == OJK.N(71183))
                {
                    var detailDataSource = new QCL(item, null, true);
                    var data = detailDataSource.DataObject as LJL;
                    if(data != null)
                    {
                        // A null LJL, an empty one or one with several entries falls through to
                        // the normal controller choice below.
                        if(data.Count == 1)
                        {
                            var detailList = BuildItemList(data, item);
                            if(detailList != null)
                            {
                                item.ControllerType = detailControllerType;
                                SetCurrentItem(item, detailList.FirstOrDefault(), detailList);

                                return;
                            }
                        }
                    }
                }

                // ASL.Y is consulted only when BN.aep gives a value. If ASL.Y returns null, the
                // controllerType passed in is kept.
                var contentOptionsId = BN.aep(item[OJK.N(66277)]);
                if(contentOptionsId != null)
                {
                    controllerType = ASL.Y(
                        OJK.N(78502), contentOptionsId.Value) ?? controllerType;
                }

                // When BN.W returns true for the widget's value under this key, the playlist
                // controller is used. Otherwise controllerType is used, possibly as replaced just
                // above.
                item.ControllerType = (BN.W(item[OJK.N(187478)]))
                    ? playlistControllerType
                    : controllerType;
            }
        }

        internal static bool TryPreInitializeRestrictedWidget(GPL widget, GPL dataSource)
        {
            // The data source's WidgetId is compared case-insensitively against one fixed id. Any
            // other id leaves the widget untouched and returns false.
            if(string.Equals(dataSource.WidgetId, OJK.N(78529), StringComparison.OrdinalIgnoreCase))
            {
                // The style key is removed first so that the non-overwriting copy below takes the
                // data source's value for it.
                if(widget.CustomProperties.AllKeys.Contains(OJK.N(42799)))
                {
                    widget.CustomProperties.Remove(OJK.N(42799));
                }

                widget.Widget = dataSource.Widget;
                widget.WidgetId = dataSource.WidgetId;
                widget.ControllerType = typeof(QEN);

                var temp = CSL.Q(widget, OJK.N(45131), widget[OJK.N(25037)], false);

                CopyProperties(widget, dataSource, false, dataSource.CustomProperties.AllKeys.ToArray());
                // QEN.PreInitializeWidget runs last, so by then the widget id, the controller type
                // and the copied properties are already in place.
                QEN.PreInitializeWidget(widget);

                return true;
            }
            return false;
        }

        internal static void ApplyLayoutStyle(GPL widget, GPL dataSource)
        {
            // Maps four data-source widget names to style values under one key. A name matching
            // none of them leaves the key as it was.
            var widgetName = dataSource.Widget;
            if(widgetName == OJK.N(187509))
            {
                widget[OJK.N(42799)] = OJK.N(71186);
            }
            else if(widgetName == OJK.N(187554))
            {
                widget[OJK.N(42799)] = OJK.N(71183);
            }
            else if(widgetName == OJK.N(187607))
            {
                widget[OJK.N(42799)] = OJK.N(15786);
            }
            else if(widgetName == OJK.N(187662))
            {
                widget[OJK.N(42799)] = OJK.N(3026);
            }
        }

        /// <summary>
        /// When the target already has a key and overwrite is false, the key is logged and skipped.
        /// With overwrite true, the old entry is removed and then replaced. A key listed twice is
        /// handled twice: with overwrite false, the second occurrence is logged, because the first
        /// one has just been set.
        /// </summary>
        internal static void CopyProperties(GPL target, GPL source, bool overwrite, params string[] keys)
        {
            foreach(var key in keys)
            {
                if(target.CustomProperties.AllKeys.Contains(key))
                {
                    if(overwrite == false)
                    {
                        YK.QL(OJK.N(187721), key);
                        continue;
                    }
                    else
                    {
                        target.CustomProperties.Remove(key);
                    }
                }
                target[key] = source[key];
            }
        }

        internal static GPL CreateChild(GPL widget, Type controllerType)
        {
            return widget.BT(widget.Caption, controllerType, true, null);
        }

        internal static void ApplyDetailSettings(GPL widget, GPL dataSource, GPL detail)
        {
            // Unlike PreInitializeWidget, this copies with overwrite true, so values already on
            // the widget are replaced. The widget name is finally taken from detail.
            ApplyLayoutStyle(widget, dataSource);
            CopyProperties(widget, dataSource, true,
                OJK.N(30010),
                OJK.N(47539),
                OJK.N(187806),
                OJK.N(186609));
            CopyProperties(widget, detail, true,
                OJK.N(87579),
                OJK.N(187478)
                );
            widget.Widget = detail.Widget;
        }

    /// <summary>
    /// Arguments keys shared with GetCurrentItem. MoveNext and MovePrevious rely on current being
    /// an element of allItems.
    /// </summary>
    internal static void SetCurrentItem(GPL widget, ILN current, List<ILN> allItems)
    {
        widget.Arguments[OJK.N(18701)] = current;
        widget.Arguments[OJK.N(78448)] = allItems;
    }

    /// <summary>
    /// Booleans and questionnaire.N are stored as strings. The JLN object itself goes into
    /// Arguments under the key that GetQuestionnaire reads.
    /// </summary>
    internal static void InitializeQuestionnaire(GPL widget, GPL dataSource, JLN questionnaire)
    {
        PEL.Q(OJK.N(45815), widget);
        PEL.Q(OJK.N(70707), dataSource);
        PEL.Q(OJK.N(187821), questionnaire);

        GPL parent = widget.ZT(null);

        widget[OJK.N(187478)] = false.ToString();
        widget[OJK.N(66277)] = dataSource[OJK.N(66277)];
        widget[OJK.N(30010)] = questionnaire.T;
        widget[OJK.N(94795)] = dataSource[OJK.N(94795)];
        widget[OJK.N(187838)] = true.ToString();
        widget[OJK.N(187867)] = questionnaire.Q;
        widget[OJK.N(187888)] = questionnaire.I;
        widget[OJK.N(187915)] = questionnaire.N.ToString();
        widget.Arguments[OJK.N(187944)] = questionnaire;

        widget.Widget = dataSource.Widget;

    }

        /// <summary>
        /// Both values fall back to null when CSL.Q finds nothing.
        /// </summary>
        internal static void GetCurrentItem(GPL widget, out ILN current, out List<ILN> allItems)
        {
            current = CSL.Q<ILN>(widget, OJK.N(18701), null);
            allItems = CSL.Q<List<ILN>>(widget, OJK.N(78448), null);
        }

        internal static void MoveNext(ILN current, List<ILN> items, Action<ILN> navigate)
        {
            if(current != null)
            {
                if(items != null)
                {
                    // Steps by position. With items [a, b, c] and current b, IndexOf gives 1, so
                    // NDL.J is asked for index 2. If current is not in the list, IndexOf gives -1
                    // and index 0 is requested. A null current or a null items list does nothing.
                    navigate(NDL.J<ILN>(items, items.IndexOf(current) + 1));
                }
            }
        }

        internal static void MovePrevious(ILN current, List<ILN> items, Action<ILN> navigate)
        {
            if(current != null)
            {
                if(items != null)
                {
                    // Mirrors MoveNext. With current b in [a, b, c], index 0 is requested; with
                    // current a, index -1 is passed to NDL.J.
                    navigate(NDL.J<ILN>(items, items.IndexOf(current) - 1));
                }
            }
        }

        static List<ILN> BuildItemList(
            LJL content, GPL widget)
        {
            IEnumerable<global::Pelvedor.CMSListContent> data = content;
            // When the id read from the widget equals Guid.Empty, no filter is applied and every
            // entry is kept. Otherwise only entries whose ApplicationItemId equals that id remain.
            var categoryId = BN.ael(widget[OJK.N(78602)]);
            if(!object.Equals(categoryId, Guid.Empty))
            {
                data = data.Where(item => object.Equals(item.ApplicationItemId, categoryId));
            }
            // The query is evaluated here. Each remaining entry is wrapped in a new KLN, in source
            // order.
            var result = new List<ILN>(data.Select(item => (ILN)new KLN(item)));

            return result;
        }

        internal static JLN GetQuestionnaire(GPL widget)
        {
            PEL.Q(OJK.N(106598), widget);
            // Returns null when the widget holds no value under the key set by
            // InitializeQuestionnaire.
            return CSL.Q<JLN>(widget, OJK.N(187944), null);
        }

        /// <summary>
        /// Null gives an empty string. When the Hours component is zero or less, only Minutes and
        /// Seconds are passed to the format. For example, 00:03:07 passes 3 and 7, while 01:05:30
        /// has Hours 1 and uses the TimeSpan's own ToString.
        /// </summary>
        internal static string FormatDuration(TimeSpan? duration)
        {
            if(duration == null)
            {
                return string.Empty;
            }

            if(duration.Value.Hours <= 0)
            {
                return string.Format(OJK.N(177696)
                                                , duration.Value.Minutes, duration.Value.Seconds);
            }

            return duration.ToString();
        }
    }
}

///

namespace A
{
    [ON("Voting")]
    [DK(AllMembers = true)]
    sealed class QuestionnaireVotingSource : YPL<TCL>
    {
        /// <summary>
        /// The widget's Id is the only format argument.
        /// </summary>
        protected override string CKN(GPL Q)
        {
            return string.Format(OJK.N(187961)
                , Q.Id);
        }

        /// <summary>
        /// Uses the same true flag as the detail QCL in PreInitializeWidget, but passes MJ.HP.BL
        /// where that call passes null.
        /// </summary>
        protected override TCL RKN(GPL Q)
        {
            return new QCL(Q, MJ.HP.BL, true);
        }
    }
}
