using Android.Gms.Maps.Model;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace Com.Androidmapsextensions
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']"
    [Register ("com/androidmapsextensions/Polygon", "", "Com.Androidmapsextensions.IPolygonInvoker")]
    public interface IPolygon : IJavaObject, global::System.IDisposable
    {

        /// <summary>
        /// Read and written through the JNI methods isClickable and setClickable with signatures
        /// ()Z and (Z)V, so the value crosses as a Java boolean and each access is a call into the
        /// Java object rather than a cached field.
        /// </summary>
        bool Clickable {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='isClickable' and count(parameter)=0]"
            [Register ("isClickable", "()Z", "GetIsClickableHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setClickable' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setClickable", "(Z)V", "GetSetClickable_ZHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Typed as Java.Lang.Object because the Java getter is generic in T; anything stored must
        /// be a Java peer, and a value read back has to be cast by the caller to the type it was
        /// stored as.
        /// </summary>
        Java.Lang.Object Data {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getData' and count(parameter)=0]"
            [Register ("getData", "()Ljava/lang/Object;", "GetGetDataHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions"), Java.Interop.JavaTypeParameters (new string [] {"T"})]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setData' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
            [Register ("setData", "(Ljava/lang/Object;)V", "GetSetData_Ljava_lang_Object_Handler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// An int color packed the way the Java side uses it; the (I)V signature carries the full
        /// 32 bits, so a value with the top bit set arrives here as a negative number.
        /// </summary>
        int FillColor {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getFillColor' and count(parameter)=0]"
            [Register ("getFillColor", "()I", "GetGetFillColorHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setFillColor' and count(parameter)=1 and parameter[1][@type='int']]"
            [Register ("setFillColor", "(I)V", "GetSetFillColor_IHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Maps to isGeodesic and setGeodesic over JNI; the flag is passed straight through as a
        /// Java boolean with no conversion on this side.
        /// </summary>
        bool Geodesic {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='isGeodesic' and count(parameter)=0]"
            [Register ("isGeodesic", "()Z", "GetIsGeodesicHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setGeodesic' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setGeodesic", "(Z)V", "GetSetGeodesic_ZHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Each inner list is one hole given as its own ring of LatLng points; the whole nested
        /// list crosses JNI as a single java.util.List, so the holes are set together rather than
        /// one at a time.
        /// </summary>
        IList<IList<LatLng>> Holes {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getHoles' and count(parameter)=0]"
            [Register ("getHoles", "()Ljava/util/List;", "GetGetHolesHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setHoles' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
            [Register ("setHoles", "(Ljava/util/List;)V", "GetSetHoles_Ljava_util_List_Handler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Read only: no setter is registered, so the identifier comes from the Java object and
        /// cannot be assigned here.
        /// </summary>
        string Id {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getId' and count(parameter)=0]"
            [Register ("getId", "()Ljava/lang/String;", "GetGetIdHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
        }

        /// <summary>
        /// The outline crosses JNI as a java.util.List of LatLng; the setter replaces the whole
        /// point list in one call.
        /// </summary>
        IList<LatLng> Points {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getPoints' and count(parameter)=0]"
            [Register ("getPoints", "()Ljava/util/List;", "GetGetPointsHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setPoints' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
            [Register ("setPoints", "(Ljava/util/List;)V", "GetSetPoints_Ljava_util_List_Handler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Same 32-bit int color encoding as FillColor, carried by the (I)V signature, so high-bit
        /// colors read back as negative values.
        /// </summary>
        int StrokeColor {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getStrokeColor' and count(parameter)=0]"
            [Register ("getStrokeColor", "()I", "GetGetStrokeColorHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setStrokeColor' and count(parameter)=1 and parameter[1][@type='int']]"
            [Register ("setStrokeColor", "(I)V", "GetSetStrokeColor_IHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// A Java float under the (F)V signature; no range check is made on this side, so the value
        /// is passed as given.
        /// </summary>
        float StrokeWidth {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getStrokeWidth' and count(parameter)=0]"
            [Register ("getStrokeWidth", "()F", "GetGetStrokeWidthHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setStrokeWidth' and count(parameter)=1 and parameter[1][@type='float']]"
            [Register ("setStrokeWidth", "(F)V", "GetSetStrokeWidth_FHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// Bound to isVisible and setVisible; the flag is sent as a Java boolean and read back from
        /// the Java object on every get.
        /// </summary>
        bool Visible {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='isVisible' and count(parameter)=0]"
            [Register ("isVisible", "()Z", "GetIsVisibleHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setVisible' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register ("setVisible", "(Z)V", "GetSetVisible_ZHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        /// <summary>
        /// A Java float under the (F)V signature, used to order this shape against other drawn
        /// items; no range is enforced on this side.
        /// </summary>
        float ZIndex {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='getZIndex' and count(parameter)=0]"
            [Register ("getZIndex", "()F", "GetGetZIndexHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='setZIndex' and count(parameter)=1 and parameter[1][@type='float']]"
            [Register ("setZIndex", "(F)V", "GetSetZIndex_FHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
            set;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']/method[@name='remove' and count(parameter)=0]"
        [Register ("remove", "()V", "GetRemoveHandler:Com.Androidmapsextensions.IPolygonInvoker, GoogleMapsExtensions")]
        void Remove ();

    }
}
