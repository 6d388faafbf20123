/*
 * Rewrites a widget element from the video path stored on it: it turns the element into a player
 * widget and, where needed, fetches parameter definitions and adds child elements.
 * PreInitializeWidget hands the element to SetCustomProperties, which acts only for one widget id.
 * SetVideoProperties then reads an add-mode flag and a path, checks the path for up to three
 * markers and takes the URI segment that follows each marker found. It stores that segment on the
 * element and picks one Add...Input helper and one Set...Properties helper. Each Add helper gets a
 * ZAF from ZAF.R, logs and stops when that is null, and adds a child with G only when no child
 * already has the widget id it looks for.
 */
using System;
using System.Collections.Generic;
using A;
using Pelvedor;
using Android.Content;
using Android.Runtime;
using System.Linq;
using Pelvedor.DataModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Contains logic to manipulate widget properties using raw xml
/// </summary>
[MDF(AllMembers = true)]
internal sealed class UZC : WEF
{
    public UZC()
    {
    }

    /// <summary>
    /// Passes the JNI handle and ownership mode to WEF's constructor, the form Xamarin.Android uses
    /// to wrap an object that already exists on the Java side.
    /// </summary>
    public UZC(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    /// <summary>
    /// Sets our custom properties
    /// </summary>
    protected static void SetCustomProperties(JAF element)
    {
        // The static string.Equals returns false for a null WidgetId, so elements with no id or
        // any other id pass through unchanged.
        if (string.Equals(element.WidgetId, IPC.D(22682), StringComparison.OrdinalIgnoreCase))
        {
            // Sets QuavelorVideo properties
           SetVideoProperties(element);
        }
    }

    /// <summary>
    /// Sets QuavelorVideo properties
    /// </summary>
    private static void SetVideoProperties(JAF element)
    {
        // If element controller is set to allow multiple items
        var addMode = ALL.C(element[IPC.D(572540)]);

        // Get video resource Identifier
        var path = ALL.jvq(element[IPC.D(103410)]) ?? string.Empty;

        // if properties passed
        if (path.Contains(IPC.D(573023)) || path.Contains(IPC.D(573044)))
        {
            // Splits the URL into separate segments
            var uriSegments = new Uri(path).Segments;

            // Both branches below overwrite this, so the empty string only stands until a marker
            // is matched.
            var resourceId = string.Empty;
            // When the path holds both markers, this first one wins and the segment is taken after
            // IPC.D(573057).
            if (path.Contains(IPC.D(573023)))
            {
                // gets the content Id
                var playlistContentId = uriSegments[ZKL.D(uriSegments, IPC.D(573057), StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
                resourceId = playlistContentId;
            }
            else
            {
                // gets the content Id
                var itemContentId = uriSegments[ZKL.D(uriSegments, IPC.D(573070), StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
                resourceId = itemContentId;
            }
            
            // true if content type is YouTube Video
            var videoType = false;
            // Only ids that start with this prefix follow the playlist branches below; any other
            // id is handled as a single video.
            if (!resourceId.StartsWith(IPC.D(573081)))
            {
                // YouTube Video
                videoType = true;
            }
            // Property value of Video URL
            element[IPC.D(573086)] = resourceId;
            // if controller is set to allow multiple items
            if (addMode)
            {
                // The two single-video branches differ only in the helper: AddMultipleVideoInput
                // builds a child with a playlist input, while AddVideoInput builds one with a
                // playlist-items input.
                if (videoType)
                {
                    // May return null when the definition cannot be fetched, and the next lines
                    // allow for that.
                    var videoParameter=AddMultipleVideoInput(element);
                    // Gets the parameter
                    var addButon = videoParameter?.R;
                    // Only the first parameter in R with this name is removed; any later
                    // duplicates stay.
                    var parameterReplacePlayList = addButon?.FirstOrDefault(xy => xy.Name == IPC.D(108037));
                    if (parameterReplacePlayList != null)
                    {
                        // Removes parameter Name = "playlistName"
                        var removeParameterOrder = videoParameter.R.Remove(parameterReplacePlayList);
                    }
                    
                    // This reads back the resource id stored a few lines up. If the fetch returned
                    // null, the value is skipped, but the player properties are still applied.
                    videoParameter?.SetParameterValue(IPC.D(573101), element[IPC.D(573086)]??string.Empty);

                    SetVideoPlayerProperties(element);
                }
                else
                {
                    // Quavelor Video Widget properties
                    AddPlaylistInput(element,IPC.D(573124));

                    // The element itself gets the playlist input here, and then it is turned into
                    // a player.
                    SetMultiplePlayerProperties(element);
                }

            }
            else
            {

                if (videoType)
                {
                    // A null result leaves the removal and the value-setting below as no-ops.
                    var videoParameter=AddVideoInput(element);
                    // Quavelor Video Widget properties
                    // Gets the parameter
                    var addButon = videoParameter?.R;
                    var parameterReplacePlayList = addButon?.FirstOrDefault(xy => xy.Name == IPC.D(108037));
                    if (parameterReplacePlayList != null)
                    {
                        // Removes parameter Name = "playlistName"
                        var removeParameterOrder = videoParameter.R.Remove(parameterReplacePlayList);
                    }
                    videoParameter?.SetParameterValue(IPC.D(573101), element[IPC.D(573086)] ?? string.Empty);

                    SetVideoPlayerProperties(element);
                }
                else
                {
                    // Remove(0, 2) drops the id's first two characters, so "ABxyz" becomes the
                    // prefix followed by "xyz". An id shorter than two characters throws
                    // ArgumentOutOfRangeException.
                    var sPlistPath=IPC.D(573227) + element[IPC.D(573086)].Remove(0, 2);

                    var playlistItemsParameter=AddPlaylistItemsInput(element,IPC.D(573232));
                    // This is skipped when AddPlaylistItemsInput returned null. The item box child
                    // may still have been added inside it.
                    playlistItemsParameter?.R(IPC.D(573345), sPlistPath, true);
                    SetPlaylistPlayerProperties(element);
                }

            }

        }

        // This check is separate from the one above, not an else, so a path matching several
        // markers runs each block, and the last Set...Properties call decides the widget settings.
        if (path.Contains(IPC.D(573366)))
        {
            var uriSegments = new Uri(path).Segments;
            // Same segment extraction as above, keyed on a different marker.
            var playlistId = uriSegments[ZKL.D(uriSegments, IPC.D(573395), StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
            // PlaylistId
            element[IPC.D(573416)] = playlistId;
            var playlistItemsParameter=AddPlaylistItemsInput(element,IPC.D(573232));
            // This reads back the id just stored on the element rather than the local, so it
            // passes whatever the indexer returns.
            playlistItemsParameter?.R(IPC.D(573345), element[IPC.D(573416)] ?? string.Empty, true);

            SetPlaylistPlayerProperties(element);
        }

        // This is also independent; a path matching it overwrites the player settings made by any
        // earlier block.
        if (path.Contains(IPC.D(573441)))
        {
            var uriSegments = new Uri(path).Segments;
            var playlistName = uriSegments[ZKL.D(uriSegments, IPC.D(573464), StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
            // PlaylistName
            element[IPC.D(573479)] = playlistName;


            // The playlist name stored just above is what AddPlaylistNameInput reads into its
            // parameter.
            AddPlaylistNameInput(element);
            SetPlaylistNamePlayerProperties(element);
        }

    }


    /// <summary>
    /// Sets the YouTube Video's Properties.
    /// </summary>
    private static void AddPlaylistInput(JAF element,string definition="Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
    {
        // Attempts to fetch the parameter definition, returns null if not found.
        var parameter =ZAF.R(element, element.Caption, IPC.D(573498), definition, IPC.D(573593), ALL.jvn(IPC.D(573698)), CG.DataProviderMethod.GET);
        // On a failed fetch the method stops before any child is created, so the element gets
        // neither the value nor a player child.
        if (parameter == null)
        {
            var log = IIL.R(IPC.D(573771));
            return;
        }
        // Property value of Video URL
        parameter.SetParameterValue(IPC.D(573870), element[IPC.D(573086)] ?? string.Empty);

        // An existing player child is reused as it is and is not reconfigured.
        var playerElement = element.Children.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(23047), StringComparison.OrdinalIgnoreCase));
        if (playerElement == null)
        {
            // The new child gets the parent's caption and the WEF controller type.
            playerElement = element.G(element.Caption, typeof(WEF));
            // This passes the child, one key, and the parent's value for that same key to XEL.C.
            var linkedElement = XEL.C(playerElement, IPC.D(105781), element[IPC.D(105781)]);
            var itemsParameter=AddPlaylistItemsInput(playerElement,IPC.D(573232));
            // Quavelor Video Widget properties
            SetPlaylistPlayerProperties(playerElement);
        }
    }
    private static ZAF AddPlaylistItemsInput(JAF element, string definitionPath="Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml")
    {
        // This is written before the fetch, so the element keeps this value even when ZAF.R
        // returns null below.
        element[IPC.D(155957)] = IPC.D(573889);
        
        var parameter =ZAF.R(element, element.Caption, IPC.D(573962), definitionPath, IPC.D(574065), ALL.jvn(IPC.D(574180)), CG.DataProviderMethod.GET);
        if (parameter == null)
        {
            var log =IIL.R(IPC.D(574253));
            return null;
        }

        // This searches for the widget id that SetPlaylistItemsBoxProperties assigns, so a box
        // configured earlier is found and no second one is added.
        var itemBox = element.Children.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(23339), StringComparison.OrdinalIgnoreCase));
        if (itemBox == null)
        {
            itemBox = element.G(element.Caption, typeof(HVF));

            var linkedElement = XEL.C(itemBox, IPC.D(105781), element[IPC.D(105781)]);
            //HVF Widget properties
            SetPlaylistItemsBoxProperties(itemBox);
        }
        // Returned whether or not a box was created here.
        return parameter;
    }

    private static ZAF AddVideoInput(JAF element)
    {
        // The same definition arguments are used by AddMultipleVideoInput; only the child setup
        // differs.
        var parameter =ZAF.R(element, element.Caption, IPC.D(574364), IPC.D(574457), IPC.D(574558), ALL.jvn(IPC.D(574661)), CG.DataProviderMethod.GET);
        if (parameter == null)
        {
            var log = IIL.R(IPC.D(574734));
            return null;
        }
        var playerElement = element.Children.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(23047), StringComparison.OrdinalIgnoreCase));
        if (playerElement == null)
        {

            playerElement = element.G(element.Caption, typeof(WEF));

            var linkedElement = XEL.C(playerElement, IPC.D(105781), element[IPC.D(105781)]);
            // The child's items input uses a definition passed here, distinct from the one
            // AddPlaylistInput passes for its own child.
            var itemsParameter=AddPlaylistItemsInput(playerElement,IPC.D(574831));

            // Quavelor Video Widget properties
            SetPlaylistPlayerProperties(playerElement);
        }
        // Callers use null here to skip parameter edits, yet they still run
        // SetVideoPlayerProperties.
        return parameter;
    }

    private static ZAF AddMultipleVideoInput(JAF element)
    {
        // gets the parameter
        var parameter =ZAF.R(element, element.Caption, IPC.D(574364), IPC.D(574457), IPC.D(574558), ALL.jvn(IPC.D(574661)), CG.DataProviderMethod.GET);
        if (parameter == null)
        {
            var log = IIL.R(IPC.D(574734));
            return null;
        }

        var playerElement = element.Children.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(23047), StringComparison.OrdinalIgnoreCase));
        if (playerElement == null)
        {

            playerElement = element.G(element.Caption, typeof(WEF));

            var linkedElement = XEL.C(playerElement, IPC.D(105781), element[IPC.D(105781)]);
            //Quavelor Video Widget properties
            AddPlaylistInput(playerElement, IPC.D(574965));

            SetMultiplePlayerProperties(playerElement);
        }
        return parameter;
    }
    private static void AddPlaylistNameInput(JAF element)
    {
        // gets the parameter
        var parameter = ZAF.R(element, element.Caption, IPC.D(575088), IPC.D(575177), IPC.D(575274), ALL.jvn(IPC.D(575373)), CG.DataProviderMethod.GET);
        if (parameter == null)
        {
            var log = IIL.R(IPC.D(575446));
            return;
        }
        
        // Set PlaylistName to get VideoList Parameter
        parameter.SetParameterValue(IPC.D(108037), element[IPC.D(573479)] ?? string.Empty);

        // The same widget-id search as in AddPlaylistItemsInput, but an item box created here is
        // configured by SetPlaylistNameBoxProperties instead.
        var itemBox = element.Children.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(23339), StringComparison.OrdinalIgnoreCase));
        if (itemBox == null)
        {
            // Add YouTube Playlist item box
            itemBox = element.G(element.Caption, typeof(HVF));
            var linkedElement = XEL.C(itemBox, IPC.D(105781), element[IPC.D(105781)]);
            //HVF Widget properties
            SetPlaylistNameBoxProperties(itemBox);
        }
    }

    /// <summary>
    /// Sets properties of the YouTube Video
    /// </summary>
    private static void SetMultiplePlayerProperties(JAF element)
    {

        element[IPC.D(85948)] = IPC.D(85261);
        // The player setters differ only in the argument passed to QLL.jvh; every other write
        // matches.
        element[IPC.D(85963)] = QLL.jvh(IPC.D(575541));
        // This is the widget id that the Add helpers search for among children, so an element set
        // here is reused rather than duplicated on later calls.
        element.WidgetId = IPC.D(23047);
        element.Widget = IPC.D(268132);
        element.IsClientOnly = false;
        // ControllerType is set last, after the other writes.
        element.ControllerType = typeof(WEF);
    }

    /// <summary>
    /// Sets properties of the YouTube Video
    /// </summary>
    private static void SetYoutubePlayerProperties(JAF element)
    {

        element[IPC.D(85948)] = IPC.D(85261);
        element[IPC.D(85963)] = QLL.jvh(IPC.D(575630));
        element.WidgetId = IPC.D(23047);
        element.Widget = IPC.D(268132);
        element.IsClientOnly = false;
        element.ControllerType = typeof(WEF);
    }

    /// <summary>
    /// Sets QuavelorVideo properties
    /// </summary>
    private static void SetPlaylistPlayerProperties(JAF element)
    {
   
        element[IPC.D(85948)] = IPC.D(85261);
        // This is the setter used for every playlist-items child created by AddPlaylistInput and
        // AddVideoInput.
        element[IPC.D(85963)] = QLL.jvh(IPC.D(575721));
        element.WidgetId = IPC.D(23047);
        element.Widget = IPC.D(268132);
        element.IsClientOnly = false;
        element.ControllerType = typeof(WEF);
    }

    /// <summary>
    /// Sets Properties for HVF
    /// </summary>
    private static void SetPlaylistItemsBoxProperties(JAF element)
    {
        element[IPC.D(575820)] = QLL.jvh(IPC.D(575837));
        // This widget id matches the item-box search in AddPlaylistItemsInput and
        // AddPlaylistNameInput.
        element.WidgetId = IPC.D(23339);
        element.Widget = IPC.D(156813);
        element.IsClientOnly = false;

        // The key is fixed; only the value passed to XEL.C differs among the three item-box
        // setters.
        var linkedElement = XEL.C(element, IPC.D(156836), IPC.D(575932));

        element.ControllerType = typeof(HVF);
    }

    /// <summary>
    /// Ses quavelor Video Properties
    /// </summary>
    private static void SetVideoPlayerProperties(JAF element)
    {
        element[IPC.D(85948)] = IPC.D(85261);
        element[IPC.D(85963)] = QLL.jvh(IPC.D(576106));
        element.WidgetId = IPC.D(23047);
        element.Widget = IPC.D(268132);
        element.IsClientOnly = false;
        element.ControllerType = typeof(WEF);
    }


    /// <summary>
    /// Sets Properties for HVF
    /// </summary>
    private static void SetItemBoxProperties(JAF element)
    {
        element[IPC.D(575820)] = QLL.jvh(IPC.D(576201));
        element.WidgetId = IPC.D(23339);
        element.Widget = IPC.D(156813);

        var linkedElement = XEL.C(element, IPC.D(156836), IPC.D(576292));

        element.IsClientOnly = false;
        element.ControllerType = typeof(HVF);
    }

    /// <summary>
    /// Sets properties for Video Player
    /// </summary>
    private static void SetPlaylistNamePlayerProperties(JAF element)
    {
        // false.ToString() stores "False". Only the playlist-name player gets this property.
        element[IPC.D(154396)]= false.ToString();
        element[IPC.D(85948)] = IPC.D(85261);
        element[IPC.D(85963)] = QLL.jvh(IPC.D(576456));
        element.WidgetId = IPC.D(23047);
        element.Widget = IPC.D(268132);
        element.IsClientOnly = false;
        element.ControllerType = typeof(WEF);
    }

    /// <summary>
    /// Sets Properties for HVF
    /// </summary>
    private static void SetPlaylistNameBoxProperties(JAF element)
    {
        // Same shape as SetPlaylistItemsBoxProperties, with a different QLL.jvh argument and a
        // different value passed to XEL.C.
        element[IPC.D(575820)] = QLL.jvh(IPC.D(576547));
        element.WidgetId = IPC.D(23339);
        element.Widget = IPC.D(156813);

        var linkedElement = XEL.C(element, IPC.D(156836), IPC.D(576654));

        element.IsClientOnly = false;
        element.ControllerType = typeof(HVF);
    }

    /// <summary>
    /// Occurs before the initialization of the widget in the portal
    /// </summary>
    public static void PreInitializeWidget(JAF applicationItem)
    {
        // This is the only public entry point to the property rewriting; everything it calls is
        // private or protected and static.
        SetCustomProperties(applicationItem);
    }
}
