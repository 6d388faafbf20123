using Android.Gms.Maps.Model;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace Com.Androidmapsextensions
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']"
    [Register ("com/androidmapsextensions/Polyline", "", "Com.Androidmapsextensions.IPolylineInvoker")]
    public interface IPolyline : IJavaObject, global::System.IDisposable
    {

        /// <summary>
        /// Bound to isClickable and setClickable with the ()Z and (Z)V signatures, so each get or
        /// set calls into the Java polyline.
        /// </summary>
        bool Clickable {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='isClickable' and count(parameter)=0]"
            [Register ("isClickable", "()Z", "GetIsClickableHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setClickable' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setClickable", "(Z)V", "GetSetClickable_ZHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// One 32-bit int color for the whole line, carried by the (I)V signature; values with the
        /// top bit set read back as negative.
        /// </summary>
        int Color {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='getColor' and count(parameter)=0]"
            [Register ("getColor", "()I", "GetGetColorHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setColor' and count(parameter)=1 and parameter[1][@type='int']]"
            [Register ("setColor", "(I)V", "GetSetColor_IHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Typed as Java.Lang.Object since the Java getter is generic in T; stored values must be
        /// Java peers and callers cast the result back themselves.
        /// </summary>
        Java.Lang.Object Data {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='getData' and count(parameter)=0]"
            [Register ("getData", "()Ljava/lang/Object;", "GetGetDataHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions"), Java.Interop.JavaTypeParameters (new string [] {"T"})]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setData' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
            [Register ("setData", "(Ljava/lang/Object;)V", "GetSetData_Ljava_lang_Object_Handler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Maps to isGeodesic and setGeodesic; the flag crosses JNI as a Java boolean.
        /// </summary>
        bool Geodesic {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='isGeodesic' and count(parameter)=0]"
            [Register ("isGeodesic", "()Z", "GetIsGeodesicHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setGeodesic' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setGeodesic", "(Z)V", "GetSetGeodesic_ZHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Read only: no setter is registered, so the identifier is whatever the Java object
        /// reports.
        /// </summary>
        string Id {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='getId' and count(parameter)=0]"
            [Register ("getId", "()Ljava/lang/String;", "GetGetIdHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
        }

        /// <summary>
        /// The vertices cross JNI as one java.util.List of LatLng; setting replaces the whole list
        /// at once.
        /// </summary>
        IList<LatLng> Points {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='getPoints' and count(parameter)=0]"
            [Register ("getPoints", "()Ljava/util/List;", "GetGetPointsHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setPoints' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
            [Register ("setPoints", "(Ljava/util/List;)V", "GetSetPoints_Ljava_util_List_Handler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Bound to isVisible and setVisible, passed as a Java boolean.
        /// </summary>
        bool Visible {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='isVisible' and count(parameter)=0]"
            [Register ("isVisible", "()Z", "GetIsVisibleHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setVisible' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setVisible", "(Z)V", "GetSetVisible_ZHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// A Java float under the (F)V signature; this side applies no range check before passing
        /// it on.
        /// </summary>
        float Width {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='getWidth' and count(parameter)=0]"
            [Register ("getWidth", "()F", "GetGetWidthHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setWidth' and count(parameter)=1 and parameter[1][@type='float']]"
            [Register ("setWidth", "(F)V", "GetSetWidth_FHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// A Java float used to stack this line against other drawn items; passed as given under
        /// the (F)V signature.
        /// </summary>
        float ZIndex {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='getZIndex' and count(parameter)=0]"
            [Register ("getZIndex", "()F", "GetGetZIndexHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='setZIndex' and count(parameter)=1 and parameter[1][@type='float']]"
            [Register ("setZIndex", "(F)V", "GetSetZIndex_FHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
            set;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polyline']/method[@name='remove' and count(parameter)=0]"
        [Register ("remove", "()V", "GetRemoveHandler:Com.Androidmapsextensions.IPolylineInvoker, GoogleMapsExtensions")]
        void Remove ();

    }
}
