using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;

namespace Com.Androidmapsextensions
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']"
    [Register ("com/androidmapsextensions/TileOverlay", "", "Com.Androidmapsextensions.ITileOverlayInvoker")]
    public interface ITileOverlay : IJavaObject, global::System.IDisposable
    {

        /// <summary>
        /// Typed as Java.Lang.Object because the Java getter is generic in T; callers store Java
        /// peers and cast values back to their own type.
        /// </summary>
        Java.Lang.Object Data {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='getData' and count(parameter)=0]"
            [Register ("getData", "()Ljava/lang/Object;", "GetGetDataHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions"), Java.Interop.JavaTypeParameters (new string [] {"T"})]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='setData' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
            [Register ("setData", "(Ljava/lang/Object;)V", "GetSetData_Ljava_lang_Object_Handler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Unlike the other flags here, the Java getter is named getFadeIn rather than isFadeIn,
        /// which is why the registered name differs; the value still crosses as a Java boolean.
        /// </summary>
        bool FadeIn {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='getFadeIn' and count(parameter)=0]"
            [Register ("getFadeIn", "()Z", "GetGetFadeInHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='setFadeIn' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setFadeIn", "(Z)V", "GetSetFadeIn_ZHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Read only: no setter is registered, so the identifier comes from the Java tile overlay.
        /// </summary>
        string Id {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='getId' and count(parameter)=0]"
            [Register ("getId", "()Ljava/lang/String;", "GetGetIdHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            get;
        }

        /// <summary>
        /// A Java float under the (F)V signature; this side passes the value through without
        /// checking its range.
        /// </summary>
        float Transparency {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='getTransparency' and count(parameter)=0]"
            [Register ("getTransparency", "()F", "GetGetTransparencyHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='setTransparency' and count(parameter)=1 and parameter[1][@type='float']]"
            [Register ("setTransparency", "(F)V", "GetSetTransparency_FHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Bound to isVisible and setVisible, sent as a Java boolean on each set.
        /// </summary>
        bool Visible {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='isVisible' and count(parameter)=0]"
            [Register ("isVisible", "()Z", "GetIsVisibleHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='setVisible' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setVisible", "(Z)V", "GetSetVisible_ZHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// A Java float that orders this tile layer against other drawn items; no range is enforced
        /// on this side.
        /// </summary>
        float ZIndex {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='getZIndex' and count(parameter)=0]"
            [Register ("getZIndex", "()F", "GetGetZIndexHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='setZIndex' and count(parameter)=1 and parameter[1][@type='float']]"
            [Register ("setZIndex", "(F)V", "GetSetZIndex_FHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
            set;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='clearTileCache' and count(parameter)=0]"
        [Register ("clearTileCache", "()V", "GetClearTileCacheHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
        void ClearTileCache ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='TileOverlay']/method[@name='remove' and count(parameter)=0]"
        [Register ("remove", "()V", "GetRemoveHandler:Com.Androidmapsextensions.ITileOverlayInvoker, GoogleMapsExtensions")]
        void Remove ();

    }
}
