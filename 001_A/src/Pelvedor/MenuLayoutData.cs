using System;
using System.Linq;
#if __IOS__ || __ANDROID__
#if __IOS__
using Foundation;
using UIKit;
using CoreGraphics;
using XColor = UIKit.UIColor;
using XFont = UIKit.UIFont;
using XImage = UIKit.UIImage;
using XRectangle = System.Drawing.RectangleF;
using XPoint = System.Drawing.PointF;
#else
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Content;
using Android.OS;
using Android.Graphics;
#endif
using System.Drawing;
#endif

#if !PORTABLE

using System.Security.Cryptography;
#endif
using MitaDex;
#if !PORTABLE
#endif


namespace Pelvedor
{
    class MenuLayoutData
    {
        public int WeergaveNummer { get; set; }

        public float _columns;
        public int _rows;
        private ApplicationItem model;
        public bool CanLockSlideInLandscape
        {
            get { return Global.DBBool(model["LockMenuLandscape"]); }
        }
        public int MaxLinesTitle { get; private set; }

        /// <summary>
        /// Aantal columns, wordt altijd in tegel_breedtes aangegeven.
        /// </summary>
        public float Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        /// <summary>
        /// Aantal rows, wordt altijd in tegel_hoogtes aangegeven. 0 Betekend automatisch aantal tonen. -1 = voor menu 15, de 'koppelen' rows
        /// </summary>
        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
        public int CalcNumberOfPages(int numberOfItems)
        {
            if (Rows <= 0)
                return 1;
            return ((numberOfItems - 1) / (int)Math.Max(1f, Columns) + 1 - 1) / Rows + 1;
        }
        public bool DynamicRowHeight { get { return WeergaveNummer == 17 || WeergaveNummer == 19; } }

        public bool IsImageMenu
        {
            get { return WeergaveNummer == 17 || WeergaveNummer == 19; }
        }

        public bool IconOnderop
        {
            get { return WeergaveNummer == 17 || WeergaveNummer == 19; }
        }
        public bool TextBesideIcon
        {
            get { return false; }
        }

        public bool IsIconenMenu
        {
            get { return WeergaveNummer == 22 || WeergaveNummer == 06 || WeergaveNummer == 7 || WeergaveNummer == 9 || WeergaveNummer == 10; }
        }

        public int MenuDepth = 1;
        public DWPadding ItemImagePadding = new DWPadding(15);
        public DWPadding TextPadding = new DWPadding(0, 0, 5, 0);
        public DWPadding IconPadding = new DWPadding(0);
        public DWPadding GlobalPadding = new DWPadding(0);
        public DWPadding GlobalPaddingExtra = new DWPadding(0);
        public DWAlignment ItemImageAlignment = DWAlignment.ScaleAspectFit;
        public DWAlignment TextAlignment = DWAlignment.Bottom;
        public DWAlignment IconAlignment = DWAlignment.ScaleAspectFit;
        public DWAlignment GlobalAlignment = DWAlignment.Bottom;
        public float FontSize = 14;
        public bool highlightBackgroundOnSelect = true;
        private DWAlignment ReadAlignment(Object value)
        {
            return (DWAlignment)Validation.TryParsIntDefault(value as string, (int)DWAlignment.None);
        }

        public int CellHeight;
        public bool Paging;
        public bool ScrollHorizontal = true;
        private int numberOfMenuItems;
        public float ExtraVerticalOffsetForScrollIndicator
        {
            get
            {
                if (!ScrollHorizontal)
                    return 0;
                return CalcNumberOfPages(numberOfMenuItems) > 1f ? 20 : 0;
            }
        }
#if MONOTOUCH
        public UIFont Font
        {
            get
            {
                var result = UIFont.SystemFontOfSize(FontSize * 0.85f);
                if (boldFont)
                    result = AppData.MainContext.BoldFont(result);
                return result;   
            }
        }
#endif
        public int TextSizeForAndroid { get { return (int)(FontSize * 0.85f)+2; } }
        public string HeaderTekst, TopImage, TopImageUrl;
        public string FacebookVerticalMenuSeperator;
        public string itemImageId;
        public string itemImagePressedId;

        public bool boldFont;
        private DWPadding Min(DWPadding p1, DWPadding p2)
        {
            return new DWPadding(0)
            {
                Left = Math.Min(p1.Left, p2.Left),
                Right = Math.Min(p1.Right, p2.Right),
                Top = Math.Min(p1.Top, p2.Top),
                Bottom = Math.Min(p1.Bottom, p2.Bottom),
            };
        }
        internal bool ParseSimpelIconenMenu(ApplicationItem styling)
        {
            TextAlignment = ReadAlignment(styling["TextAlignmentV"]);
            if (TextAlignment == DWAlignment.None)
                TextAlignment = DWAlignment.Bottom;
            TextPadding = new DWPadding();
            CellHeight = Theme.ConvertDimension(320);

            DWPadding paddingItemOrIcon = string.IsNullOrEmpty(itemImageId) ? IconPadding : ItemImagePadding;
            
            DWPadding paddingLeftright = new DWPadding((int)( ( (((int)( (CellHeight - (int)(paddingItemOrIcon.Right*0.5f) - (int)(paddingItemOrIcon.Left * 0.5f)) / Columns + 0.5f)) / 2f) - Theme.ConvertDimension(5 + 25/(float)Columns) )));
            paddingItemOrIcon = Min(paddingLeftright, paddingItemOrIcon);
            IconPadding = Min(paddingLeftright, IconPadding);
            ItemImagePadding = Min(paddingLeftright, ItemImagePadding);


            int gap = Theme.ConvertDimension(Global.DBInt(styling["MenuAfstand"]));
            GlobalPadding = new DWPadding(GlobalAlignment == DWAlignment.Top ? gap : 0, (int)(paddingItemOrIcon.Right * 0.5f), GlobalAlignment == DWAlignment.Bottom ? gap : 0, (int)(paddingItemOrIcon.Left * 0.5f));
            GlobalPaddingExtra = new DWPadding(paddingItemOrIcon.Top, 0, paddingItemOrIcon.Bottom, 0);
            CellHeight -= GlobalPadding.Left + GlobalPadding.Right;
            CellHeight = (int)(CellHeight / Columns + 0.5f);
            var topPaddingChange = paddingItemOrIcon.Top* 0.6f;
            var textGapExtra = Math.Max(Theme.ConvertDimension(5), Theme.ConvertDimension(10) - paddingItemOrIcon.Top);
            var textHeight = Theme.TextHeight(TextSizeForAndroid) + textGapExtra * 2 - topPaddingChange;
            if (TextAlignment == DWAlignment.Top)
            {
                TextPadding.Top += (int)(textGapExtra * 1.8f);
                CellHeight += (int)textHeight;
                ItemImagePadding.Top += (int)textHeight;
                IconPadding.Top += (int)textHeight;
            }
            if (TextAlignment == DWAlignment.Bottom)
            {
                TextPadding.Bottom += (int)(textGapExtra * 1.8f);
                CellHeight += (int)textHeight;
                ItemImagePadding.Bottom += (int)textHeight;
                IconPadding.Bottom += (int)textHeight;
            }
            if (!AppData.IsTablet)
            {
                //als er niet genoeg ruimteis, wordt het een scrol menu.
                if (numberOfMenuItems > Rows * Columns && Rows != 0)
                {
                    int rowscanfit = (SystemInfo.ScreenHeight - Theme.ConvertDimension(64) - GlobalPadding.Top - GlobalPadding.Bottom) / CellHeight;
                    _rows = Math.Min(_rows, rowscanfit);
                    ScrollHorizontal = true;
                }
                else
                {
                    ScrollHorizontal = false;
                }
            }
            return true;
        }
        private DWPadding CovertCenterPaddingHandling(DWAlignment alignment, DWPadding currentPadding)
        {
            var result = new DWPadding(currentPadding);
            if (alignment == DWAlignment.Left || alignment == DWAlignment.Right || alignment == DWAlignment.Center)
            {
                result.Top /= 2;
                result.Bottom /= 2;
            }
            if (alignment == DWAlignment.Bottom || alignment == DWAlignment.Top || alignment == DWAlignment.Center)
            {
                result.Left /= 2;
                result.Right /= 2;
            }
            return result;
        }
        internal static int ReadColumns(ApplicationItem styling)
        {
            if (styling == null)
                return 1;
            int rs = 1;
            double tempValue;
            if (Validation.TryParseDouble(styling["Columns"], out tempValue))
                rs = Math.Max(1, (int)tempValue);
            if (rs > 10 || rs <= 0)
                return 1;
            return rs;
        }
        internal static string ParseTemplate(string input)
        {
            if (input == null)
                return null;
            int index = input.IndexOf('{');
            if (index >= 0 && input.LastIndexOf('}') > index)
                return new TextTemplate(input).BuildText(null);
            return input;
        }
        internal bool ParsMenuStylingWidget(ApplicationItem styling, bool continueOnEmptyColumn, bool newStyleSyling)
        {
            if (WeergaveNummer == 19)
                return false;
            FacebookVerticalMenuSeperator = styling["FacebookVerticalMenuSeperator"];
            Columns = ReadColumns(styling);
            HeaderTekst = ParseTemplate(styling["Text"]);
            TopImage = styling["TopImage"];
            TopImageUrl = styling["TopImageUrl"];
            if (Global.DBBool(styling["showSubItems"]))
                MenuDepth = 2;
            /*try parsen alsof du de versie hebt die meerdere submenu's ondersteund. Zonder failure detectie is het de een-lang-submenu-ondersteuning
            Als het parsen van dit allemaal veilig is naar deze nog een jaar (sinds oct) niet-ondersteunde maar wel alvast function klaar gezette versie
            kunnen doorgaan voor alle applicaties, is er geen omgewisseld maar een weergave-met-meervoudige-submenus
            */
            var depth = Global.DBInt(styling["showSubItems"]);
            if (depth > 2)
            {
                MenuDepth = depth;
            }

            MaxLinesTitle = Global.DBBool(styling["maxLinesTitle"]) ? 0 : 1;
            Rows = Validation.TryParsIntDefault(styling["Rows"], Rows);
            if (newStyleSyling)
            {
                Rows = Math.Min(Rows, (numberOfMenuItems - 1) / (int)Math.Max(1f, Columns) + 1);
                GlobalPadding = new DWPadding(styling["Padding"]);
                GlobalAlignment = ReadAlignment(styling["Alignment"]);
                TextPadding = new DWPadding(styling["TextPadding"]);
                TextAlignment = ReadAlignment(styling["TextAlignment"]);
                if (TextAlignment == DWAlignment.None)
                {
                    TextAlignment = IsIconenMenu ? DWAlignment.Bottom : DWAlignment.Left;
                }
                Paging = CalcNumberOfPages(numberOfMenuItems) > 1f;
                itemImageId = styling["ItemImage"];
                itemImagePressedId = styling["ItemImage_Pressed"];
                ItemImagePadding = new DWPadding(styling["ItemImagePadding"]);
                ItemImageAlignment = ReadAlignment(styling["ItemImageAlignment"]);
                if (ItemImageAlignment == DWAlignment.None)
                    ItemImageAlignment = DWAlignment.ScaleAspectFill;

                IconPadding = new DWPadding(styling["IconPadding"]);
                IconAlignment = ReadAlignment(styling["IconAlignment"]);
                if (IconAlignment == DWAlignment.None)
                    IconAlignment = DWAlignment.ScaleAspectFill;
                highlightBackgroundOnSelect = false;
                var boldFontSetting = styling["FontIsBold"];
                if (!string.IsNullOrEmpty(boldFontSetting))
                {
                    boldFont = MitaDex.Global.DBBool(boldFontSetting);
                }
                else
                {
                    boldFont = false;
                }
            }
            double tempValue;
            if (Validation.TryParseDouble(styling["FontSize"], out tempValue))
                FontSize = Math.Max((WeergaveNummer == 1 || WeergaveNummer == 3) ? 9 : 12, (float)tempValue);

            if (Validation.TryParseDouble(styling["RowHeight"], out tempValue))
            {
                if (tempValue < 30 && tempValue > 0)
                    tempValue = 44;
                CellHeight = Theme.ConvertDimension((float)tempValue);
            }
            ScrollHorizontal = Rows > 0 && !DynamicRowHeight && CalcNumberOfPages(numberOfMenuItems) > 1f;

            if (WeergaveNummer == 22)
                return ParseSimpelIconenMenu(styling);

            TextPadding = CovertCenterPaddingHandling(TextAlignment, TextPadding);
            IconPadding = CovertCenterPaddingHandling(IconAlignment, IconPadding);
            ItemImagePadding = CovertCenterPaddingHandling(ItemImageAlignment, ItemImagePadding);
            return true;
        }
        public int NumberOfRows(int items)
        {
            if (Rows <= 0)//= 0 is automatisch allemaal tonen
                return ((items - 1) / (int)Columns + 1);
            return Rows;
        }
        internal DWAlignment GetMenuHorizontalOrientation(float screenWidth)
        {
            if (Columns > 1f)
                return DWAlignment.Center;
            if (!string.IsNullOrEmpty(itemImageId))
            {
                if ((ItemImageAlignment == DWAlignment.ScaleAspectFill || ItemImageAlignment == DWAlignment.ScaleAspectFit))
                {
                    if (ItemImagePadding.Left == 0 && ItemImagePadding.Right == 0)
                        return DWAlignment.Center;
                }
            }

            if (TextAlignment.HorizontalAlignment() == DWAlignment.Right)
                return DWAlignment.Right;
            if (IconAlignment.HorizontalAlignment() == DWAlignment.Right)
                return DWAlignment.Right;

            if (!string.IsNullOrEmpty(itemImageId) && ItemImagePadding.Left < 10 && ItemImagePadding.Right < 10 && ItemImageAlignment.HorizontalAlignment() == DWAlignment.Center)
                return DWAlignment.Center;

            if (TextAlignment.HorizontalAlignment() == DWAlignment.Left && TextPadding.Left < screenWidth * 0.2f)
                return DWAlignment.Left;
            if (IconAlignment.HorizontalAlignment() == DWAlignment.Left && IconPadding.Left == 0)
                return DWAlignment.Left;
            if (!string.IsNullOrEmpty(itemImageId))
            {
                if ((ItemImageAlignment == DWAlignment.ScaleAspectFill || ItemImageAlignment == DWAlignment.ScaleAspectFit))
                {
                    if (ItemImagePadding.Left > ItemImagePadding.Right)
                        return DWAlignment.Right;
                    return DWAlignment.Left;
                }
            }
            if (IconAlignment == DWAlignment.ScaleAspectFill || IconAlignment == DWAlignment.ScaleAspectFit)
            {
                if (Math.Abs(IconPadding.Left - IconPadding.Right) < 50)
                {
                    return DWAlignment.Center;
                }
                if (IconPadding.Left > IconPadding.Right)
                    return DWAlignment.Right;

                else
                    return DWAlignment.Left;

            }
            if (Math.Abs(GlobalPadding.Left - GlobalPadding.Right) < 50)
                return DWAlignment.Center;
            if (GlobalPadding.Left > 0)
                return DWAlignment.Right;
            if (GlobalPadding.Right > 0)
                return DWAlignment.Left;
            return DWAlignment.Center;
        }
        public bool MenuFits(float topImageHeight)
        {
            float menuHeight;
            return MenuTooBig(topImageHeight, true, out menuHeight) <= 0;
        }

        private float MenuTooBig(float topImageHeight, bool useMinimalRows, out float menuHeight)
        {
            float screen = SystemInfo.IsLandscape ? SystemInfo.ScreenWidth : SystemInfo.ScreenHeight;
            screen -= topImageHeight;
            screen -= AndroidExtensions.Ios(44);
            DWPadding padding = new DWPadding(0);
            padding.Add(GlobalPadding);
            padding.Add(GlobalPaddingExtra);
            int rows = NumberOfRows(numberOfMenuItems);
            if (useMinimalRows)
            {
                if (rows == 0)
                {
                    rows = 3;//minimal aantal default.
                }
                if (rows > 5)
                    rows = 5;
            }
            menuHeight = (rows * CellHeight) + padding.Top + padding.Bottom;
            if (menuHeight > screen)
                return menuHeight - screen;
            return 0;
        }
        internal void RemoveVerticalPadding(int amount)
        {
            int rest = Math.Min(GlobalPadding.Bottom, amount);
            amount -= rest;
            GlobalPadding.Bottom -= rest;
            rest = Math.Min(GlobalPadding.Top, amount);
            amount -= rest;
            GlobalPadding.Top -= rest;

            rest = Math.Min(GlobalPaddingExtra.Bottom, amount);
            amount -= rest;
            GlobalPaddingExtra.Bottom -= rest;
            rest = Math.Min(GlobalPaddingExtra.Top, amount);
            amount -= rest;
            GlobalPaddingExtra.Top -= rest;
        }
        public void AdjustMenuToFitScreen(float topImageHeight)
        {
            DWPadding padding = new DWPadding(0);
            padding.Add(GlobalPadding);
            padding.Add(GlobalPaddingExtra);
            float menuHeight;
            float menuTooBig = MenuTooBig(topImageHeight, false, out menuHeight);
            if (menuTooBig > 0)
            {
                if (CalcNumberOfPages(numberOfMenuItems) > 1f && Rows > 1)
                {
                    Rows--;
                    AdjustMenuToFitScreen(topImageHeight);
                    return;
                }
                if ((menuHeight - topImageHeight) < Theme.ConvertDimension(320 + 48))
                {
                    int toRemove = (int)menuTooBig;
                    toRemove += 20;
                    if (toRemove < padding.Top + padding.Bottom)
                    {
                        RemoveVerticalPadding(toRemove);
                    }
                    else if (Rows > 1)
                    {
                        Rows--;
                        AdjustMenuToFitScreen(topImageHeight);
                    }
                    else
                    {
                        System.Log.Trace("menu doesnt fit");
                    }
                }
                Paging = CalcNumberOfPages(numberOfMenuItems) > 1f;
            }
        }

        internal static ApplicationItem GetMenuStylingWidget(ApplicationItem ApplicationItem)
        {
            if (ApplicationItem.DataSources != null && ApplicationItem.DataSources.Count > 0)
                return ApplicationItem.DataSources.FirstOrDefault(i => string.Equals(i.Widget, "MenuStyling", StringComparison.OrdinalIgnoreCase));
            return null;
        }

        internal bool ParsMenuWeergave(ApplicationItem ApplicationItem, bool continueOnEmptyColumn = false)
        {
            if (ApplicationItem == null)
                return false;
            this.model = ApplicationItem;
            WeergaveNummer = Validation.TryParsIntDefault(ApplicationItem["weergave"], 0);
            numberOfMenuItems = ApplicationItem.Children== null ? 0 : ApplicationItem.Children.Count(i => i.Widget != "AppInfo");

            var styling = GetMenuStylingWidget(ApplicationItem);
            if (styling != null)
                return ParsMenuStylingWidget(styling, continueOnEmptyColumn, true);
            return false;
        }
        public static bool AlignmentIsLeft(DWAlignment alignment)
        {
            return alignment == DWAlignment.Left || alignment == DWAlignment.TopLeft || alignment == DWAlignment.BottomLeft;
        }
        public static bool AlignmentIsRight(DWAlignment alignment)
        {
            return alignment == DWAlignment.Right || alignment == DWAlignment.TopRight || alignment == DWAlignment.BottomRight;
        }

        internal static void PreInitializeMenuWidget(ApplicationItem item)
        {
            var menuLayout = new MenuLayoutData();
            if (menuLayout.ParsMenuWeergave(item, false))
            {
                switch (menuLayout.WeergaveNummer)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 13:
                    case 15:
                        break;
                    default:
                        if (!menuLayout.ScrollHorizontal)
                        {
                            item.ControllerType = typeof(MenuScrolling);
                        }
                        else
                        {
                            item.ControllerType = typeof(MenuPaging);
                        }
                        break;

                }
            }
        }
    }

}
